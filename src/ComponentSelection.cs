/*
 * An attribute type deriving from Unity's PropertyAttribute that adds no members.
 */
using UnityEngine;


public class ComponentSelection : PropertyAttribute
{
}
