/*
 * Each frame calls DebugUtil.Assert with a true condition, a format string and this component's
 * type.
 */
using UnityEngine;

public class MemAllocTest : MonoBehaviour
{
    public object value = 0.5f;

    private void Update()
    {
        DebugUtil.Assert(true, "Assertion failed with value {0}", GetType());
    }
    
    private void TestMethod(string name)
    {

    }

}
