// Stand-in for Unity's serializer: Instantiate's copy of serialized fields, and the filling of empty serialized fields
// that a scene or prefab holds (blank widgets and assets as if the designer had dragged them in). Not a Unity type.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static partial class Engine
	{
		static List<ScriptableObject> scriptableObjects = new List<ScriptableObject>();

		static bool IsEngineType(Type t)
		{
			string ns = t.Namespace ?? "";
			return ns == "UnityEngine" || ns.StartsWith("UnityEngine.");
		}

		static bool IsBaseType(Type t)
		{
			return t == null || t == typeof(object) || t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour)
				|| t == typeof(MonoBehaviour) || t == typeof(ScriptableObject);
		}

		// Fields Unity's serializer keeps: public or [SerializeField], not [NonSerialized], not static or readonly.
		// Fields of the engine's own types are all kept (they hold the engine object's state).
		static List<FieldInfo> SerializedFields(Type type, bool engineFieldsToo)
		{
			List<FieldInfo> r = new List<FieldInfo>();
			for (Type t = type; !IsBaseType(t); t = t.BaseType)
			{
				bool engine = IsEngineType(t);
				if (engine && !engineFieldsToo) continue;
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsDefined(typeof(NonSerializedAttribute), false) || f.IsInitOnly || f.IsLiteral) continue;
					if (engine || f.IsPublic || f.IsDefined(typeof(SerializeField), true)) r.Add(f);
				}
			}
			return r;
		}

		static bool IsSerializableClass(Type t)
		{
			return t.IsClass && !t.IsAbstract && t != typeof(string) && !typeof(Object).IsAssignableFrom(t)
				&& !typeof(Delegate).IsAssignableFrom(t) && t.IsDefined(typeof(SerializableAttribute), false) && !t.IsGenericTypeDefinition;
		}

		static bool IsListType(Type t) { return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>); }

		static object NewInstance(Type t)
		{
			try { return Activator.CreateInstance(t, true); }
			catch (MissingMethodException) { return System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t); }
		}

		// --- Instantiate

		internal static Object Clone(Object original, Transform parent, bool setPose, Vector3 position, Quaternion rotation, bool instantiateInWorldSpace)
		{
			if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject src = original as GameObject;
			if (src == null && original is Component) src = ((Component)original).m_GameObject;
			if (src == null)
			{
				ScriptableObject so = original as ScriptableObject;
				if (so != null)
				{
					Object copy = NewScriptableObject(so.GetType(), o => CopyFields(so, o, null, true));
					copy.m_Name = so.m_Name + "(Clone)";
					return copy;
				}
				Object asset = (Object)NewInstance(original.GetType());
				CopyFields(original, asset, null, true);
				asset.m_Name = original.m_Name + "(Clone)";
				return asset;
			}

			Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			GameObject root = CloneTree(src, null, map);
			foreach (KeyValuePair<object, object> pair in new List<KeyValuePair<object, object>>(map))
			{
				Component from = pair.Key as Component;
				if (from != null) CopyFields(from, pair.Value, map, true);
			}
			root.m_Name = src.m_Name + "(Clone)";
			Transform rt = root.m_Transform;
			if (parent != null)
			{
				rt.m_Parent = parent;
				parent.m_Children.Add(rt);
				if (instantiateInWorldSpace)
				{
					rt.position = src.m_Transform.position;
					rt.rotation = src.m_Transform.rotation;
				}
				if (parent.m_GameObject.m_IsAsset) MakeAsset(root);
			}
			if (setPose)
			{
				rt.position = position;
				rt.rotation = rotation;
			}
			if (!root.m_IsAsset && buildDepth == 0 && root.activeInHierarchy) Activate(root);
			return original is GameObject ? root : (Object)map[original];
		}

		static GameObject CloneTree(GameObject src, Transform parent, Dictionary<object, object> map)
		{
			GameObject go = new GameObject(src.m_Name);
			go.m_Tag = src.m_Tag;
			go.m_Layer = src.m_Layer;
			go.m_ActiveSelf = src.m_ActiveSelf;
			if (src.m_Transform is RectTransform) MakeRectTransform(go);
			map[src] = go;
			map[src.m_Transform] = go.m_Transform;
			if (parent != null)
			{
				go.m_Transform.m_Parent = parent;
				parent.m_Children.Add(go.m_Transform);
			}
			foreach (Component c in src.m_Components)
			{
				if (c is Transform || c.m_Destroyed) continue;
				Component copy = (Component)NewInstance(c.GetType());
				copy.m_GameObject = go;
				Behaviour b = c as Behaviour;
				if (b != null) ((Behaviour)copy).m_Enabled = b.m_Enabled;
				go.m_Components.Add(copy);
				if (copy is MonoBehaviour) behaviours.Add((MonoBehaviour)copy);
				map[c] = copy;
			}
			foreach (Transform child in src.m_Transform.m_Children)
				CloneTree(child.m_GameObject, go.m_Transform, map);
			return go;
		}

		// Copies the serialized fields; references to objects of the cloned tree point at their clones.
		static void CopyFields(object from, object to, Dictionary<object, object> map, bool engineFieldsToo)
		{
			foreach (FieldInfo f in SerializedFields(from.GetType(), engineFieldsToo))
			{
				bool ok;
				object v = CopyValue(f.GetValue(from), f.FieldType, map, 0, out ok);
				if (ok) f.SetValue(to, v);
				else if (IsEngineType(f.DeclaringType)) f.SetValue(to, f.GetValue(from));
			}
		}

		static object CopyValue(object value, Type type, Dictionary<object, object> map, int depth, out bool ok)
		{
			ok = true;
			if (value == null) return null;
			if (type.IsPrimitive || type.IsEnum || type == typeof(string) || type.IsValueType) return value;
			Object uo = value as Object;
			if (uo != null)
			{
				object mapped;
				if (map != null && map.TryGetValue(uo, out mapped)) return mapped;
				return uo;
			}
			if (depth > 10) { ok = false; return null; }
			if (type.IsArray && type.GetArrayRank() == 1)
			{
				Array a = (Array)value;
				Type et = type.GetElementType();
				Array r = Array.CreateInstance(et, a.Length);
				for (int i = 0; i < a.Length; i++)
				{
					bool eok;
					object e = CopyValue(a.GetValue(i), et, map, depth + 1, out eok);
					if (eok) r.SetValue(e, i);
				}
				return r;
			}
			if (IsListType(type))
			{
				IList l = (IList)value;
				Type et = type.GetGenericArguments()[0];
				IList r = (IList)Activator.CreateInstance(type);
				foreach (object o in l)
				{
					bool eok;
					object e = CopyValue(o, et, map, depth + 1, out eok);
					r.Add(eok ? e : null);
				}
				return r;
			}
			Type vt = value.GetType();
			if (IsSerializableClass(vt))
			{
				object r = NewInstance(vt);
				foreach (FieldInfo f in SerializedFields(vt, true))
				{
					bool fok;
					object v = CopyValue(f.GetValue(value), f.FieldType, map, depth + 1, out fok);
					if (fok) f.SetValue(r, v);
				}
				return r;
			}
			ok = false;
			return null;
		}

		// --- ScriptableObject

		internal static ScriptableObject NewScriptableObject(Type type, Action<ScriptableObject> fill)
		{
			ScriptableObject so = (ScriptableObject)NewInstance(type);
			so.m_Name = "";
			if (fill != null) fill(so);
			FillFields(so, null, 0);
			scriptableObjects.Add(so);
			CallScriptableObjectMessage(so, "Awake");
			CallScriptableObjectMessage(so, "OnEnable");
			return so;
		}

		// --- filling empty serialized fields, as a scene or prefab holds them

		static readonly Dictionary<Type, Type> blankKinds = new Dictionary<Type, Type>
		{
			{ typeof(Collider), typeof(BoxCollider) },
			{ typeof(Renderer), typeof(MeshRenderer) },
			{ typeof(UnityEngine.UI.Graphic), typeof(UnityEngine.UI.Image) },
			{ typeof(UnityEngine.UI.MaskableGraphic), typeof(UnityEngine.UI.Image) },
			{ typeof(UnityEngine.UI.Selectable), typeof(UnityEngine.UI.Button) },
		};

		static bool IsEngineRef(Type t)
		{
			if (!typeof(Object).IsAssignableFrom(t) || !IsEngineType(t)) return false;
			if (IsBaseType(t)) return false;
			return !t.IsAbstract || blankKinds.ContainsKey(t);
		}

		internal static void FillTree(GameObject go)
		{
			foreach (Component c in go.m_Components.ToArray())
				if (!IsEngineType(c.GetType())) FillFields(c, go, 0);
			foreach (Transform child in go.m_Transform.m_Children.ToArray()) FillTree(child.m_GameObject);
		}

		internal static void FillFields(object target, GameObject owner, int depth)
		{
			foreach (FieldInfo f in SerializedFields(target.GetType(), false))
			{
				Type type = f.FieldType;
				object value = f.GetValue(target);
				if (value == null)
				{
					if (type == typeof(string)) f.SetValue(target, "");
					else if (type.IsArray && type.GetArrayRank() == 1) f.SetValue(target, Array.CreateInstance(type.GetElementType(), 0));
					else if (IsListType(type)) f.SetValue(target, Activator.CreateInstance(type));
					else if (IsEngineRef(type)) f.SetValue(target, Blank(type, f.Name, owner));
					else if (IsSerializableClass(type) && depth < 7)
					{
						object inst = NewInstance(type);
						FillFields(inst, owner, depth + 1);
						f.SetValue(target, inst);
					}
					continue;
				}
				IList list = value as IList;
				if (list != null && (type.IsArray || IsListType(type)))
				{
					Type et = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
					for (int i = 0; i < list.Count; i++)
					{
						object e = list[i];
						if (e == null)
						{
							if (et == typeof(string)) list[i] = "";
							else if (IsEngineRef(et)) list[i] = Blank(et, f.Name + i, owner);
							else if (IsSerializableClass(et) && depth < 7)
							{
								object inst = NewInstance(et);
								FillFields(inst, owner, depth + 1);
								list[i] = inst;
							}
						}
						else if (IsSerializableClass(e.GetType()) && depth < 7) FillFields(e, owner, depth + 1);
					}
				}
				else if (IsSerializableClass(value.GetType()) && depth < 7) FillFields(value, owner, depth + 1);
			}
		}

		// A blank engine object for an empty field: a child object holding the component, or a blank asset.
		static Object Blank(Type type, string name, GameObject owner)
		{
			Type kind;
			if (blankKinds.TryGetValue(type, out kind)) type = kind;
			if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
			{
				GameObject child;
				if (owner != null)
				{
					child = new GameObject(name);
					if (owner.m_Transform is RectTransform) MakeRectTransform(child);
					child.m_Transform.SetParent(owner.m_Transform, false);
				}
				else child = NewPrefab(name);
				if (type == typeof(GameObject)) return child;
				return AddComponent(child, type);
			}
			Object asset = (Object)NewInstance(type);
			asset.m_Name = name;
			return asset;
		}
	}
}
