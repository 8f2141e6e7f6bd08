/*
 * Checks the binary serializer round trip: values written to a memory stream through the
 * `WriteList`, `Write` and `WriteString` extensions must read back, in the same order, through
 * `ReadList`, `ReadGeneric`, `ReadDateTime` and `ReadString`. `Score` is a minimal
 * `IBinarySerializable` whose `Read` must take its fields in the order `Write` put them. The test
 * also pins down how null and empty values come back.
 */
using System;
using System.Collections.Generic;
using System.IO;
using WP7Calcoolation.Core;
using Xunit;

namespace WP7Calcoolation.Tests
{
    public class BinarySerializerTests
    {
        public class Score : IBinarySerializable
        {
            public string Name { get; set; }
            public int Points { get; set; }

            /// <summary>
            /// Writes the name, then the points; `Read` takes them in this same order, or the int
            /// would be read as string bytes.
            /// </summary>
            public void Write(BinaryWriter writer)
            {
                writer.Write(Name);
                writer.Write(Points);
            }

            public void Read(BinaryReader reader)
            {
                Name = reader.ReadString();
                Points = reader.ReadInt32();
            }
        }

        [Fact]
        public void WrittenValues_ReadBackInOrder()
        {
            DateTime played = new DateTime(2011, 11, 5, 14, 30, 15);
            var stream = new MemoryStream();
            var writer = new BinaryWriter(stream);
            writer.WriteList(new List<Score> { new Score { Name = "a", Points = 3 }, new Score { Name = "b", Points = 7 } });
            writer.WriteList(new List<string> { "x", "y" });
            writer.Write(new Score { Name = "c", Points = 9 });
            // A null element must still leave a marker, so that `ReadGeneric` can return null at
            // the right place.
            writer.Write((Score)null);
            writer.Write(played);
            writer.WriteString(null);
            writer.WriteList(new List<Score>());
            writer.WriteList((List<string>)null);
            // Flushing pushes any buffered bytes into the stream before it is rewound and read.
            writer.Flush();

            stream.Position = 0;
            var reader = new BinaryReader(stream);
            List<Score> scores = reader.ReadList<Score>();
            Assert.Equal(new[] { "a", "b" }, scores.ConvertAll(s => s.Name));
            Assert.Equal(new[] { 3, 7 }, scores.ConvertAll(s => s.Points));
            Assert.Equal(new List<string> { "x", "y" }, reader.ReadList());
            Score score = reader.ReadGeneric<Score>();
            Assert.Equal("c", score.Name);
            Assert.Equal(9, score.Points);
            Assert.Null(reader.ReadGeneric<Score>());
            Assert.Equal(played, reader.ReadDateTime());
            // A null string written by `WriteString` reads back as an empty string, not null.
            Assert.Equal("", reader.ReadString());
            // The empty list written earlier reads back as null, the same as the null list after
            // it.
            Assert.Null(reader.ReadList<Score>());
            Assert.Null(reader.ReadList());
            // The reader ends exactly at the stream's end, so no value was written or read twice.
            Assert.Equal(stream.Length, stream.Position);
        }
    }
}
