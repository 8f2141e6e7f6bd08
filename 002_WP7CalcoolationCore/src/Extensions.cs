using System;
using System.Collections.Generic;
using System.IO;


namespace WP7Calcoolation.Core
{
    /// <summary>
    /// An interface which indicates that an objects can be binary serialized. (and or deserialized)
    /// </summary>
    public interface IBinarySerializable
    {
        /// <summary>
        /// Write and Read must handle the same fields in the same order for a saved stream to read
        /// back.
        /// </summary>
        void Write(BinaryWriter writer);
        void Read(BinaryReader reader);

    }
    /// <summary>
    /// Extension methods to simplify the serialization and deserialization process for IBinarySerializable types.
    /// Also defines methods for serializing / deserializing Collections of IBinarySerializable instances.
    /// </summary>
    public static class BinarySerializerExtensions
    {

        /// <summary>
        /// Serializes a list of IBinarySerializable items.
        /// </summary>
        /// <typeparam name="T">The item type of the list.</typeparam>
        /// <param name="writer">The stream to serialize the data to.</param>
        /// <param name="list">The list to serialize.</param>
        public static void WriteList<T>(this BinaryWriter writer, List<T> list) where T : IBinarySerializable
        {
            // A null list is written as a count of 0, the same as an empty one.
            if (list != null)
            {
                //First write the number of items in the list,
                writer.Write(list.Count);

                //Then write all items
                foreach (T item in list)
                {
                    item.Write(writer);
                }
            }
            else
            {
                writer.Write(0);
            }
        }

        /// <summary>
        /// Serializes a List of Strings.
        /// </summary>
        /// <param name="writer">The stream to serialize the data to.</param>
        /// <param name="list">The list to serialize.</param>
        public static void WriteList(this BinaryWriter writer, List<string> list)
        {
            if (list != null)
            {
                //First write the number of items in the list,
                writer.Write(list.Count);

                //Then write all items
                foreach (string item in list)
                {
                    writer.Write(item);
                }
            }
            else
            {
                writer.Write(0);
            }
        }

        /// <summary>
        /// Serializes an IBinarySerializable type
        /// </summary>
        /// <typeparam name="T">The type of the object to serialize</typeparam>
        /// <param name="writer">The stream to serialize the data to.</param>
        /// <param name="value">The object to serialize.</param>
        public static void Write<T>(this BinaryWriter writer, T value) where T : IBinarySerializable
        {
            // A bool flag comes before each object so that null can be told apart when it is read
            // back.
            if (value != null)
            {
                writer.Write(true);
                value.Write(writer);
            }
            else
            {
                writer.Write(false);
            }
        }

        /// <summary>
        /// Only Ticks is stored, so the DateTimeKind is not kept when the value is read back.
        /// </summary>
        public static void Write(this BinaryWriter writer, DateTime value)
        {
            writer.Write(value.Ticks);
        }

        public static void WriteString(this BinaryWriter writer, string value)
        {
            // A null string is saved as empty, so it never reads back as null.
            writer.Write(value ?? string.Empty);
        }

        /// <summary>
        /// Deserializes an IBinarySerializable type
        /// </summary>
        /// <typeparam name="T">The type of the object to deserialize</typeparam>
        /// <param name="reader">The stream to deserialize the data from.</param>
        /// <returns></returns>
        public static T ReadGeneric<T>(this BinaryReader reader) where T : IBinarySerializable, new()
        {
            // A false flag gives default(T), which for a class is null.
            if (reader.ReadBoolean())
            {
                var t = new T();
                t.Read(reader);
                return t;
            }
            return default(T);
        }

        public static List<string> ReadList(this BinaryReader reader)
        {
            //First, read the number of items that were written in the Collection.
            int count = reader.ReadInt32();
            // A count of zero or less reads back as null, not as an empty list, so an empty list
            // does not survive a write and read.
            if (count > 0)
            {
                var list = new List<string>();
                for (int i = 0; i < count; i++)
                {
                    string tmp = reader.ReadString();
                    list.Add(tmp);
                }
                return list;
            }
            return null;
        }

        /// <summary>
        /// Deserializes a list of IBinarySerializable items.
        /// </summary>
        /// <typeparam name="T">The item type of the list.</typeparam>
        /// <param name="reader">The stream to deserialize the data from.</param>
        /// <returns></returns>
        public static List<T> ReadList<T>(this BinaryReader reader) where T : IBinarySerializable, new()
        {
            //First, read the number of items that were written in the Collection.
            int count = reader.ReadInt32();
            // As with strings, an empty list saved here reads back as null.
            if (count > 0)
            {
                //Create a new, empty collection.
                List<T> list = new List<T>();
                //Start deserializing the number of instances that are written in the Collection.
                for (int i = 0; i < count; i++)
                {
                    //Create a new instance of type T
                    var item = new T();
                    //deserialize the item
                    item.Read(reader);
                    //Add the item back to the collection
                    list.Add(item);
                }
                //Return list.
                return list;
            }
            return null;
        }

        public static DateTime ReadDateTime(this BinaryReader reader)
        {
            long ticks = reader.ReadInt64();
            return new DateTime(ticks);
        }
    }
}
