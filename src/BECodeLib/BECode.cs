/*
 * Stores a tree of named nodes, each holding one typed value, and writes it to or reads it from a
 * compact binary form, optionally wrapped as Base64 text. BECode keeps a cursor, focusNode, that
 * the navigation and write methods move, so each call acts relative to where the previous call
 * left it. A leading slash in a path jumps back to the root. Node.Save and Node.Read walk the tree
 * depth-first, writing each node as its name, a type code, a length-prefixed payload and a child
 * count. Values of non-primitive types go through a static registry, and the order of registration
 * decides the stored codes, so it must be the same before saving and before loading.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using System.IO;
using System.Text;
using System.Runtime.InteropServices;
using UnityEngine;
namespace BECodeLib
{
    public class BECode
    {
        /// <summary>
        /// Cursor that the navigation calls move and that Read, GetName and the update branches act
        /// on; after any Load it is the root.
        /// </summary>
        public Node focusNode;
        /// <summary>
        /// Set by the first AddNode on an empty tree; each Load replaces it with a fresh node
        /// filled from the data.
        /// </summary>
        public Node rootNode;
        /// <summary>
        /// UTF-16 is used for the Base64 text, so a file written with tobase64 takes two bytes per
        /// Base64 character.
        /// </summary>
        private Encoding encoding = System.Text.Encoding.Unicode;
        public BECode()
        {
        }
        delegate string DeleAssetString();
        /// <summary>
        /// A failed check only logs a warning and execution carries on. The message delegate runs
        /// only on failure, so the string is built only when it is needed.
        /// </summary>
        static void Assert(bool b, DeleAssetString dele)
        {
            if (!b) Debug.LogWarning(dele());
        }
        //insert child node<name,v> in focusnode
        public Node AddNode<T>(string name, T v)
        {
            // The new node does not become the focus. Only the very first node, which becomes the
            // root, also sets focusNode. A caller that wants to descend into the new node, as
            // WritePath does, assigns the returned node itself.
            Node node = new Node();

            if (rootNode == null)
            {
                focusNode = rootNode = node;
            }
            else
            {
                focusNode.sons.Add(node);
                node.parent = focusNode;
            }
            node.name = name;
            node.SetObj<T>(v);
            return node;
        }

        public Node ToParent(string name)
        {
            // A non-empty name also checks that the parent has that name; the parameterless
            // overload passes string.Empty and skips that check.
            Assert(focusNode != rootNode, () => { return "already at root! name=" + name; });
            if (name.Length > 0)
                Assert(focusNode.parent.name == name, () => { return "不是预期的父节点 name=" + name + " 实际=" + focusNode.parent.name; });
            return focusNode = focusNode.parent;
        }
        public Node ToParent()
        {
            return ToParent(string.Empty);
        }
        public int GetSonNum()
        {
            return focusNode.sons.Count;
        }

        public Node GetSon(int i)
        {
            // Moves the focus to child i, counting from zero. The check only warns, so an index
            // past the end still reaches the List indexer, which throws.
            Assert(i + 1 <= focusNode.sons.Count, () => { return "son index>count i=" + i + " count=" + focusNode.sons.Count; });
            return focusNode = focusNode.sons[i];
        }
        public Node GetSon(string name)
        {
            return GetSon(name, true);
        }
        //find child node by<name>
        public Node GetSon(string name, bool assert)
        {
            // Returns the first child with a matching name and moves the focus to it. On a miss
            // the focus stays where it was and null is returned, with a warning only when assert
            // is true.
            foreach (Node child in focusNode.sons)
            {
                if (child.name == name)
                {
                    return focusNode = child;
                }
            }
            if (assert)
                Assert(false, () => { return "cant' find node :" + name; });
           
            return null;
        }
        public Node GetLastSon()
        {
            // Moves the focus to the most recently added child.
            return focusNode = focusNode.sons[focusNode.sons.Count - 1];
        }

        public bool ReadSon<T>(string sonname, ref T t)
        {
            // Descends into the child, reads it, then climbs back, so the focus ends where it
            // began. On a miss t keeps its previous value and false is returned.
            if (null != GetSon(sonname, false))
            {
                Read<T>(out t);
                ToParent();
                return true;
            }
            return false;
        }
        public bool WriteSon<T>(string sonname, T t)
        {
            // Returns true only when a new child was created. In both branches the focus ends on
            // the current node: the update branch climbs back with ToParent, and AddNode does not
            // move the focus for a non-root node.
            if (null != GetSon(sonname, false))
            {
                //update
                focusNode.SetObj(t);
                ToParent();
                return false;
            }
            else
            {
                //new
                AddNode(sonname, t);
                return true;
            }
        }
        //input path like:this/son0/abc/3 
        public Node FindNode(string path)
        {
            return FindNode(path, true);
        }
        public Node FindNode(string path, bool assert)
        {
            try
            {
                // Parts are taken in order starting from the current focus, and an empty part
                // resets to the root. For "/a/b" the focus goes to the root, then to child a, then
                // to a's child b, while "a/b" starts from wherever the focus already is. A
                // trailing slash leaves an empty last part, so the root is returned.
                string[] pathparts = path.Split('/');
                foreach (string part in pathparts)
                {
                    if (part.Length > 0)
                    {
                        if (null == GetSon(part, assert))
                        {
                            // A miss ends the walk with the focus left on the last node found, and
                            // the catch turns the exception into a null result.
                            throw new Exception("cant' find node :" + path);
                        }
                    }
                    else
                    {
                        focusNode = rootNode;
                    }
                }
                return focusNode;

            }
            catch (Exception ex)
            {
                if (assert)
                    Assert(false, () => { return ex.Message; });
            }
            return null;
        }
        // 值<path,value>
        public void WritePath<T>(string path, T t)
        {
            // Uses the same path rules as FindNode, but creates missing parts. Intermediate nodes
            // get a placeholder byte 0 value and only the last part gets t. Writing "/cfg/vol"
            // into a tree without cfg adds cfg = 0 under the root and vol = t under cfg. The focus
            // ends on the written node.
            string[] pathparts = path.Split('/');
            for (int i = 0; i < pathparts.Length; i++)
            {
                if (pathparts[i].Length > 0)
                {
                    if (null == GetSon(pathparts[i], false))
                    {
                        if (i == pathparts.Length - 1)
                        {
                            focusNode = AddNode<T>(pathparts[i], t);
                        }
                        else
                        {
                            focusNode = AddNode<byte>(pathparts[i], 0);
                        }
                    }
                    else if (i == pathparts.Length - 1)
                    {
                        // An existing last node keeps its children; only its value and type code
                        // are replaced.
                        focusNode.SetObj<T>(t);
                    }

                }
                else
                {
                    focusNode = rootNode;
                }
            }

        }
        public void Read<T>(out T t)
        {
            // Unboxes obj directly, so T must be the exact stored type: an int value cannot be
            // read as long.
            t = (T)(focusNode.obj);
        }
        public string GetName()
        {
            return focusNode.name;
        }

        public void Save(string filename, bool tobase64 = false)
        {
            using FileStream fs = new FileStream(filename, FileMode.Create, FileAccess.Write);

            if (!tobase64)
            {
                rootNode.Save(fs);
            }
            else
            {
                // The Base64 form is Base64 text of the same binary tree, stored as UTF-16 bytes.
                // Load with frombase64 and LoadBase64 expect exactly this layout.
                MemoryStream ms = new MemoryStream();
                rootNode.Save(ms);

                //ms->string->byte[] write to file
                byte[] tempbytes = new byte[ms.Length];  
                ms.Seek(0, SeekOrigin.Begin);
                ms.Read(tempbytes,0,tempbytes.Length);
                string str = Convert.ToBase64String(tempbytes);
                tempbytes = encoding.GetBytes(str);
                fs.Write(tempbytes, 0, tempbytes.Length);
            }
            fs.Close();
        }
        //读二进制
        public void Load(string filename, bool frombase64 = false)
        {
            // Any previous tree is discarded before reading. The frombase64 flag must match the
            // one used when the file was saved.
            rootNode = focusNode = new Node();
            using FileStream fs = new FileStream(filename, FileMode.Open, FileAccess.Read);
            Assert(fs.CanRead, () => { return "cant read file" + filename; });
            if (!frombase64)
            {
                rootNode.Read(fs);
            }
            else
            {
                byte[] tempbytes = new byte[fs.Length];
                fs.Read(tempbytes, 0, (int)(fs.Length));
                string str = encoding.GetString(tempbytes);
                tempbytes = Convert.FromBase64String(str);
                MemoryStream ms = new MemoryStream();
                ms.Write(tempbytes, 0, tempbytes.Length);
                ms.Seek(0, SeekOrigin.Begin);
                rootNode.Read(ms);
            }
            focusNode = rootNode;
            fs.Close();
        }
        public void LoadBase64(byte[] base64bytes)
        {
            // Expects the UTF-16 Base64 text that Save writes with tobase64 set, not single-byte
            // Base64 characters.
            string str = encoding.GetString(base64bytes);
            byte[] tempbytes = Convert.FromBase64String(str);
            Load(tempbytes);
        }
        public void Load(byte[] bytes)
        {
            MemoryStream ms = new MemoryStream();
            ms.Write(bytes, 0, bytes.Length);
            ms.Seek(0, SeekOrigin.Begin);
            rootNode = focusNode = new Node();
            rootNode.Read(ms);
            focusNode = rootNode;
        }
        
        /// <summary>
        /// One tree element: a name, a value with its type code, and ordered children that Save
        /// writes and Read restores in the same order.
        /// </summary>
        public class Node
        {
            /// <summary>
            /// Either a built-in TypeCode or a custom code from 19 up; it is stored as a single
            /// byte.
            /// </summary>
            public TypeCode type;
            public object obj;
            public List<Node> sons;
            public Node parent;
            public string name;

            //custom types
            private static Hashtable typeHash;
            /// <summary>
            /// Shared by all nodes: types[i] is the type with code i + 19, and typeHash maps each
            /// type back to that code.
            /// </summary>
            private static List<Type> types;

            Encoding encoding = System.Text.Encoding.Unicode;
            public Node()
            {
                sons = new List<Node>();
            }
            //非基础类型增加
            public static void AddCustomType(Type type)
            {
                // Built-in TypeCode values stop at 18 (String), so custom codes start at 19 to
                // stay clear of them. The first registered type gets 19, the next 20, and so on,
                // and registering the same type again is ignored. Only codes up to 255 fit the
                // one-byte field that Save writes.
                if (types == null)
                {
                    typeHash = new Hashtable();
                    types = new List<Type>();
                }
                if (typeHash[type] == null)
                {
                    //user's obj store in hashtree differ from typecode's datas.
                    typeHash[type] = types.Count + 19;
                    types.Add(type);
                }
            }
            //得到枚举类型与用户类型对应的值
            public static TypeCode GetCustomTypeCode(Type type)
            {
                Assert(typeHash.ContainsKey(type), () => { return "cant find custom type " + type.FullName; });
                // Returns the code that AddCustomType assigned to the type.
                return (TypeCode)(int)typeHash[type];
            }
            //任何类型obj都可以存进去使编程有最大的自由
            public void SetObj<T>(T obj)
            {
                // Primitive and string values map to their built-in TypeCode. Any other type
                // reports Object and must already be registered with AddCustomType, byte[]
                // included. The value must not be null, since its runtime type is read.
                type = Type.GetTypeCode(obj.GetType());
                if (type == TypeCode.Object)
                {
                    type = (TypeCode)(int)(typeHash[obj.GetType()]);
                }
                this.obj = obj;
            }
            public void Save(Stream stream)
            {
                Assert(name.Length < 255, () => { return "node's name is too long to save name=" + name; });
                // Each record is the name length in characters as one byte, the UTF-16 name, the
                // type byte, a 4-byte payload length, the payload, a 2-byte child count, then each
                // child's record. A node "hp" holding int 5 with no children writes 02, four name
                // bytes, 09, 04 00 00 00, 05 00 00 00, 00 00 on a little-endian machine.
                stream.WriteByte((byte)name.Length);
                byte[] tempbyte;
                tempbyte = encoding.GetBytes(name);
                stream.Write(tempbyte, 0, tempbyte.Length);

                stream.WriteByte((byte)type);

                if (type == TypeCode.String)
                {
                    string temp = (string)obj;
                    tempbyte = encoding.GetBytes(temp);
                }
                else if (obj is byte[])
                {
                    tempbyte = (byte[])obj;
                }
                else
                {
                    // Other values, primitives included, are written as their marshaled memory
                    // layout, so their size is whatever Marshal.SizeOf reports.
                    tempbyte = SerializeExact(obj);
                }

                stream.Write(BitConverter.GetBytes((UInt32)(tempbyte.Length)), 0, 4);
                stream.Write(tempbyte, 0, tempbyte.Length);
                // The child count is 16-bit, so at most 65535 children per node fit.
                tempbyte = BitConverter.GetBytes((UInt16)sons.Count);
                stream.Write(tempbyte, 0, tempbyte.Length);
                foreach (Node son in sons)
                {
                    son.Save(stream);
                }
            }
            public void Read(Stream stream)
            {
                // The stored length counts characters and UTF-16 uses two bytes each, so a length
                // byte of 2 reads 4 name bytes.
                int namelen = stream.ReadByte() * 2;
                byte[] bname = new byte[namelen];
                stream.Read(bname, 0, namelen);
                name = encoding.GetString(bname);

                type = (TypeCode)(stream.ReadByte());

                byte[] lenBytes = new byte[4];
                stream.Read(lenBytes, 0, 4);
                UInt32 len = BitConverter.ToUInt32(lenBytes, 0);
                // On seekable streams, a payload length larger than the bytes left is rejected
                // before the buffer is allocated.
                if (stream.CanSeek && len > stream.Length - stream.Position)
                    throw new EndOfStreamException("node data length exceeds stream length name=" + name);
                Byte[] payload = new byte[len];
                stream.Read(payload, 0, (int)len);
                obj = GetObjectFromBytes(type, payload);

                UInt16 sonnum = 0;
                lenBytes = new byte[2];
                stream.Read(lenBytes, 0, lenBytes.Length);
                sonnum = BitConverter.ToUInt16(lenBytes, 0);
                // Children are read recursively in the same depth-first order Save wrote them, and
                // each is linked back to this node as its parent.
                for (UInt16 i = 0; i < sonnum; i++)
                {
                    Node son = new Node();
                    sons.Add(son);
                    son.parent = this;
                    son.Read(stream);
                }
            }
            private byte[] SerializeExact(object anything)
            {
                // Copies the value's marshaled form through unmanaged memory, so the type must
                // have a layout that Marshal can measure.
                int rawsize = Marshal.SizeOf(anything);
                IntPtr buffer = Marshal.AllocHGlobal(rawsize);
                Marshal.StructureToPtr(anything, buffer, false);
                byte[] rawdatas = new byte[rawsize];
                Marshal.Copy(buffer, rawdatas, 0, rawsize);
                Marshal.FreeHGlobal(buffer);
                return rawdatas;

            }
            private object RawDeserialize(byte[] rawdatas, Type anytype)
            {
                int rawsize = Marshal.SizeOf(anytype);
                // Returns null when the payload is shorter than the type's marshaled size.
                if (rawsize > rawdatas.Length)
                    return null;
                IntPtr buffer = Marshal.AllocHGlobal(rawsize);
                Marshal.Copy(rawdatas, 0, buffer, rawsize);
                object retobj = Marshal.PtrToStructure(buffer, anytype);
                Marshal.FreeHGlobal(buffer);
                return retobj;
            }
            private object GetObjectFromBytes(TypeCode code, byte[] bytes)
            {
                switch (code)
                {
                    case TypeCode.Boolean:
                        return BitConverter.ToBoolean(bytes, 0);
                    case TypeCode.Byte:
                        return bytes[0];
                    case TypeCode.Char:
                        return BitConverter.ToChar(bytes, 0);
                    case TypeCode.Double:
                        return BitConverter.ToDouble(bytes, 0);
                    case TypeCode.Int16:
                        return BitConverter.ToInt16(bytes, 0);
                    case TypeCode.Int32:
                        return BitConverter.ToInt32(bytes, 0);
                    case TypeCode.Int64:
                        return BitConverter.ToInt64(bytes, 0);
                    case TypeCode.Object:
                        Assert(false, () => { return "cant be here focusnode=" + name; });
                        return new object();
                    case TypeCode.Decimal:
                        return RawDeserialize(bytes, typeof(decimal));
                    case TypeCode.SByte:
                        return RawDeserialize(bytes, typeof(System.SByte));
                    case TypeCode.Single:
                        return BitConverter.ToSingle(bytes, 0);
                    case TypeCode.String:
                        return encoding.GetString(bytes);
                    case TypeCode.UInt16:
                        return BitConverter.ToUInt16(bytes, 0);
                    case TypeCode.UInt32:
                        return BitConverter.ToUInt32(bytes, 0);
                    case TypeCode.UInt64:
                        return BitConverter.ToUInt64(bytes, 0);
                    default:
                        // A registered byte[] gets back the raw payload. This is checked before
                        // the registry lookup, so the bytes are returned as they are and not
                        // unmarshaled.
                        if (types != null && Equals(typeHash[typeof(byte[])], (int)code))
                        {
                            return bytes;
                        }

                        // Any other custom code indexes the registry, so code 21 means the third
                        // registered type. Codes outside the registry raise InvalidDataException.
                        int typeIndex = (int)code - 19;
                        if (types == null || typeIndex < 0 || typeIndex >= types.Count)
                            throw new InvalidDataException("unknown type code " + (int)code + " name=" + name);
                        return RawDeserialize(bytes, types[typeIndex]);

                }
            }

        }
    }
}
