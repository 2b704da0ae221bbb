// Stand-in for the Perst object database, written for this project: a storage keeps the object graph
// reachable from its root in one file; Commit rewrites the file atomically, Open reads it back.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Xml;

namespace Perst
{
	public class StorageError : Exception
	{
		public StorageError(string message) : base(message) { }
		public StorageError(string message, Exception inner) : base(message, inner) { }
	}

	public class StorageFactory
	{
		static readonly StorageFactory instance = new StorageFactory();

		public static StorageFactory Instance
		{
			get { return instance; }
		}

		public Storage CreateStorage()
		{
			return new Storage();
		}
	}

	public class Storage
	{
		string file;
		object root;
		bool opened;
		Hashtable properties = new Hashtable();

		internal Storage() { }

		/// <summary>
		/// Unlike Perst, this stub ignores pagePoolSize, and it reads the whole file with
		/// BinaryFormatter rather than Perst's own paged format. An empty or new file opens with a
		/// null root, and a file that cannot be deserialized becomes a StorageError.
		/// </summary>
		public void Open(string filePath, int pagePoolSize)
		{
			if (opened)
				throw new StorageError("Storage already opened");
			object r = null;
			try
			{
				using (FileStream fs = new FileStream(filePath, FileMode.OpenOrCreate, FileAccess.ReadWrite))
					if (fs.Length > 0)
						r = Formatter().Deserialize(fs);
			}
			catch (Exception e)
			{
				throw new StorageError("Cannot open " + filePath + ": " + e.Message, e);
			}
			file = filePath;
			root = r;
			opened = true;
		}

		void Check()
		{
			if (!opened)
				throw new StorageError("Storage not opened");
		}

		public object Root
		{
			get { Check(); return root; }
			set { Check(); root = value; }
		}

		public bool IsOpened()
		{
			return opened;
		}

		/// <summary>
		/// Every call rewrites the whole graph into a temporary file and then swaps it in, whether
		/// or not Modify was called. Perst writes only the changed objects.
		/// </summary>
		public void Commit()
		{
			Check();
			string tmp = file + ".tmp";
			try
			{
				using (FileStream fs = new FileStream(tmp, FileMode.Create, FileAccess.Write))
				{
					if (root != null)
						Formatter().Serialize(fs, root);
					fs.Flush(true);
				}
				if (File.Exists(file))
					File.Replace(tmp, file, null);
				else
					File.Move(tmp, file);
			}
			catch (Exception e)
			{
				throw new StorageError("Commit failed: " + e.Message, e);
			}
		}

		/// <summary>
		/// Closes without saving: changes since the last Commit are dropped.
		/// </summary>
		public void Close()
		{
			// Perst's close commits the pending transaction first. This stub does not, so
			// uncommitted changes are lost.
			Check();
			opened = false;
			root = null;
		}

		public Index CreateIndex(Type keyType, bool unique)
		{
			return new Index(keyType, unique);
		}

		public FieldIndex CreateFieldIndex(Type type, string fieldName, bool unique)
		{
			return new FieldIndex(fieldName, new Index(FieldIndex.Lookup(type, fieldName).FieldType, unique));
		}

		/// <summary>
		/// Tuning properties (such as index sizes) are kept for the session; the stand-in sizes its
		/// indices as they grow.
		/// </summary>
		public void SetProperty(string name, object value)
		{
			// The values are stored but never read here, so sizes set this way change nothing. In
			// Perst they tune the storage.
			properties[name] = value;
		}

		#region binary form
		static BinaryFormatter Formatter()
		{
			SurrogateSelector s = new Selector();
			return new BinaryFormatter(s, new StreamingContext(StreamingContextStates.File)) { Binder = new LoadedBinder() };
		}

		// Stored classes derived from Persistent need no [Serializable]: their fields are written by reflection.
		class Selector : SurrogateSelector
		{
			static readonly PersistentSurrogate surrogate = new PersistentSurrogate();

			public override ISerializationSurrogate GetSurrogate(Type type, StreamingContext context, out ISurrogateSelector selector)
			{
				selector = this;
				return typeof(Persistent).IsAssignableFrom(type) ? surrogate : null;
			}
		}

		static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();

		internal static FieldInfo[] Fields(Type type)
		{
			lock (fieldCache)
			{
				FieldInfo[] r;
				if (!fieldCache.TryGetValue(type, out r))
				{
					List<FieldInfo> l = new List<FieldInfo>();
					for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
						foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
							if (!f.IsNotSerialized)
								l.Add(f);
					fieldCache[type] = r = l.ToArray();
				}
				return r;
			}
		}

		class PersistentSurrogate : ISerializationSurrogate
		{
			public void GetObjectData(object obj, SerializationInfo info, StreamingContext context)
			{
				foreach (FieldInfo f in Fields(obj.GetType()))
					info.AddValue(f.DeclaringType.Name + "." + f.Name, f.GetValue(obj));
			}

			public object SetObjectData(object obj, SerializationInfo info, StreamingContext context, ISurrogateSelector selector)
			{
				foreach (FieldInfo f in Fields(obj.GetType()))
					f.SetValue(obj, info.GetValue(f.DeclaringType.Name + "." + f.Name, f.FieldType));
				return obj;
			}
		}

		// Resolves stored types from the assemblies already loaded, whatever folder they came from.
		class LoadedBinder : SerializationBinder
		{
			public override Type BindToType(string assemblyName, string typeName)
			{
				string name = new AssemblyName(assemblyName).Name;
				foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
					if (a.GetName().Name == name)
						return a.GetType(typeName, true);
				return null;
			}
		}
		#endregion

		/// <summary>
		/// Writes the object graph reachable from the root as readable XML.
		/// </summary>
		public void ExportXML(TextWriter writer)
		{
			Check();
			XmlTextWriter x = new XmlTextWriter(writer) { Formatting = Formatting.Indented };
			x.WriteStartDocument();
			WriteXml(x, "database", root, new ObjectIDGenerator());
			x.WriteEndDocument();
			x.Flush();
		}

		static void WriteXml(XmlWriter x, string name, object v, ObjectIDGenerator ids)
		{
			x.WriteStartElement(XmlConvert.EncodeLocalName(name));
			if (v == null)
				x.WriteAttributeString("null", "true");
			else if (v is string || v.GetType().IsPrimitive || v.GetType().IsEnum || v is DateTime || v is decimal)
				x.WriteString(Convert.ToString(v, CultureInfo.InvariantCulture));
			else
			{
				bool first;
				long id = ids.GetId(v, out first);
				x.WriteAttributeString(first ? "id" : "ref", id.ToString());
				if (first)
				{
					x.WriteAttributeString("type", v.GetType().FullName);
					Index index = v is FieldIndex ? ((FieldIndex)v).index : v as Index;
					if (index != null)
						foreach (KeyValuePair<object, object> e in index.Entries())
						{
							x.WriteStartElement("entry");
							x.WriteAttributeString("key", Convert.ToString(e.Key, CultureInfo.InvariantCulture));
							WriteXml(x, "value", e.Value, ids);
							x.WriteEndElement();
						}
					else if (v is Array)
						foreach (object o in (Array)v)
							WriteXml(x, "item", o, ids);
					else
						foreach (FieldInfo f in Fields(v.GetType()))
							WriteXml(x, f.Name, f.GetValue(v), ids);
				}
			}
			x.WriteEndElement();
		}
	}
}
