// Stand-in for UnityEngine's object serialization (no engine here): Instantiate copies serialized fields with references into the copied hierarchy remapped, and new components get non-null serialized fields.
#pragma warning disable SYSLIB0050 // NotSerialized and Serializable flags are exactly what is read here
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class Cloner
    {
        static readonly Dictionary<Type, FieldInfo[]> _fields = new Dictionary<Type, FieldInfo[]>();
        static readonly Dictionary<Type, bool> _deepStructs = new Dictionary<Type, bool>();

        /// <summary>
        /// Unity's rules: public or [SerializeField], not static, readonly or [NonSerialized]. Fields of the
        /// stand-ins themselves count as serialized unless [NonSerialized] (they are the engine's own state).
        /// </summary>
        static FieldInfo[] SerializedFields(Type type)
        {
            if (_fields.TryGetValue(type, out FieldInfo[] cached))
                return cached;
            List<FieldInfo> list = new List<FieldInfo>();
            for (Type t = type; t != null && t != typeof(object) && t != typeof(Object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    if (f.IsInitOnly || (f.Attributes & FieldAttributes.NotSerialized) != 0)
                        continue;
                    if (f.IsPublic || f.IsDefined(typeof(SerializeField), false) || t.Assembly == typeof(Cloner).Assembly)
                        list.Add(f);
                }
            }
            return _fields[type] = list.ToArray();
        }

        static bool IsSerializableClass(Type t)
        {
            return t.IsClass && !t.IsAbstract && (t.Attributes & TypeAttributes.Serializable) != 0 && !typeof(Delegate).IsAssignableFrom(t)
                && !typeof(Object).IsAssignableFrom(t) && !(t.Namespace ?? "").StartsWith("System");
        }

        static bool IsPlain(Type t) => t.IsPrimitive || t.IsEnum || t == typeof(string) || t == typeof(decimal);

        /// <summary>A struct holding references somewhere inside, which then need remapping.</summary>
        static bool NeedsDeep(Type structType)
        {
            if (_deepStructs.TryGetValue(structType, out bool deep))
                return deep;
            _deepStructs[structType] = false;
            foreach (FieldInfo f in SerializedFields(structType))
            {
                Type ft = f.FieldType;
                if (!IsPlain(ft) && (!ft.IsValueType || NeedsDeep(ft)))
                    deep = true;
            }
            return _deepStructs[structType] = deep;
        }

        static object Create(Type t)
        {
            if (t.IsValueType || t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
                return Activator.CreateInstance(t, true);
            return RuntimeHelpers.GetUninitializedObject(t);
        }

        internal static Object Clone(Object original, Transform parent, (Vector3 position, Quaternion rotation)? pose)
        {
            if (original is null || original.destroyed)
                throw new ArgumentException("The Object you want to instantiate is null.");
            Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject srcRoot = original as GameObject ?? (original as Component)?._gameObject;
            if (srcRoot is null)
            {
                Object copy = (Object)Create(original.GetType());
                map[original] = copy;
                CopyFields(original, copy, map);
                copy.name = original.name + "(Clone)";
                return copy;
            }

            List<GameObject> objects = new List<GameObject>();
            List<(Component src, Component dst)> pairs = new List<(Component, Component)>();
            GameObject root = Shell(srcRoot, map, null, objects, pairs);
            foreach ((Component src, Component dst) in pairs)
                CopyFields(src, dst, map);
            root.name = srcRoot.name + "(Clone)";

            Transform st = srcRoot._transform, rt = root._transform;
            if (st._parent is not null)
            {
                rt.m_LocalPosition = st.position;
                rt.m_LocalRotation = st.rotation;
                rt.m_LocalScale = st.lossyScale;
            }
            root.sceneData = Engine.CreationScene;
            foreach (GameObject go in objects)
            {
                Engine.objects.Add(go);
                foreach (Component c in go.components)
                    if (c is MonoBehaviour mb)
                        Engine.behaviours.Add(mb);
            }
            if (parent is not null)
            {
                rt._parent = parent;
                parent._children.Add(rt);
            }
            if (pose is { } p)
            {
                rt.position = p.position;
                rt.rotation = p.rotation;
            }
            Engine.Refresh(root);
            return (Object)map[original];
        }

        static GameObject Shell(GameObject src, Dictionary<object, object> map, GameObject parentClone, List<GameObject> objects, List<(Component, Component)> pairs)
        {
            GameObject go = new GameObject(src.name, true) { _activeSelf = src._activeSelf, layer = src.layer, tag = src.tag };
            map[src] = go;
            objects.Add(go);
            foreach (Component c in src.components)
            {
                Component n = (Component)Create(c.GetType());
                n._gameObject = go;
                go.components.Add(n);
                map[c] = n;
                pairs.Add((c, n));
                if (n is Transform t)
                    go._transform = t;
            }
            if (parentClone is not null)
            {
                go._transform._parent = parentClone._transform;
                parentClone._transform._children.Add(go._transform);
            }
            foreach (Transform child in src._transform._children)
                Shell(child._gameObject, map, go, objects, pairs);
            return go;
        }

        static void CopyFields(object src, object dst, Dictionary<object, object> map)
        {
            foreach (FieldInfo f in SerializedFields(src.GetType()))
                if (TryCopy(f.GetValue(src), map, out object value))
                    f.SetValue(dst, value);
        }

        /// <summary>False for values Unity would not serialize; the clone then keeps its field initializer.</summary>
        static bool TryCopy(object v, Dictionary<object, object> map, out object result)
        {
            result = v;
            // A null stays null in the clone, even in a [Serializable] class field. Unity's
            // serializer gives such a field a new instance instead.
            if (v is null)
                return true;
            if (v is Object o)
            {
                if (map.TryGetValue(o, out object mapped))
                    result = mapped;
                return true;
            }
            Type t = v.GetType();
            if (IsPlain(t))
                return true;
            if (v is Array array)
            {
                if (array.Rank != 1)
                    return false;
                Array copy = Array.CreateInstance(t.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++)
                    if (TryCopy(array.GetValue(i), map, out object item))
                        copy.SetValue(item, i);
                result = copy;
                return true;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList list = (IList)Activator.CreateInstance(t);
                Type itemType = t.GetGenericArguments()[0];
                foreach (object item in (IList)v)
                    list.Add(TryCopy(item, map, out object copied) ? copied : (itemType.IsValueType ? Activator.CreateInstance(itemType) : null));
                result = list;
                return true;
            }
            // Any struct is kept whole, including its [NonSerialized] fields and structs without
            // [Serializable]. Unity serializes only [Serializable] custom structs (besides its own
            // types such as Vector3), so for the others its clone keeps the field's initial value.
            if (t.IsValueType)
            {
                // v is already a boxed copy, so its fields can be replaced in place.
                if (NeedsDeep(t))
                    CopyFields(v, v, map);
                return true;
            }
            if (IsSerializableClass(t))
            {
                // A class instance met twice while copying is copied once, so fields that shared
                // it still share the one copy, and a reference cycle ends here. Unity stores such
                // classes inline (without [SerializeReference]), so each field gets a copy of its
                // own.
                if (!map.TryGetValue(v, out result))
                {
                    result = Create(t);
                    map[v] = result;
                    CopyFields(v, result, map);
                }
                return true;
            }
            result = null;
            return false;
        }

        /// <summary>
        /// As Unity's serializer leaves them on a new component or ScriptableObject: null strings become "",
        /// null arrays and lists empty, null [Serializable] class fields new instances.
        /// </summary>
        internal static void ApplySerializedDefaults(object obj, int depth = 0)
        {
            // Depth 0 is the component itself; a class created at depth 7 is made at depth 8 but
            // its own null fields stay null. Unity's serializer goes down to a depth of 10.
            if (depth > 7)
                return;
            foreach (FieldInfo f in SerializedFields(obj.GetType()))
            {
                Type ft = f.FieldType;
                object v = f.GetValue(obj);
                if (v == null)
                {
                    if (ft == typeof(string))
                        v = "";
                    else if (ft.IsArray && ft.GetArrayRank() == 1)
                        v = Array.CreateInstance(ft.GetElementType(), 0);
                    else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>))
                        v = Activator.CreateInstance(ft);
                    else if (IsSerializableClass(ft) && !ft.ContainsGenericParameters)
                        ApplySerializedDefaults(v = Create(ft), depth + 1);
                    else
                        continue;
                    f.SetValue(obj, v);
                }
                else if (ft.IsValueType && !IsPlain(ft) && NeedsDeep(ft))
                {
                    ApplySerializedDefaults(v, depth + 1);
                    f.SetValue(obj, v);
                }
                else if (IsSerializableClass(v.GetType()))
                {
                    ApplySerializedDefaults(v, depth + 1);
                }
            }
        }
    }
}
