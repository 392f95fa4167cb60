/*
 * Builds shapefiles byte by byte in temporary files and checks what ShapeFileReader reads from
 * them. WriteFile lays out a 100-byte header and the records, with big-endian header and
 * record-header integers and little-endian content. Parse feeds such a file to ParseShapeFile, and
 * each test casts the untyped result to the list type it expects. Boxes runs code that opens
 * message boxes, closing them from a timer and capturing their texts by reflection, so
 * ParseIndexFile and ShowReport output can be compared. The tests cover points, PointZ, polygons,
 * PolygonZ with and without M values, polylines, null-shape records, header reports and rejected
 * input.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Teltatro;
using Xunit;

namespace ShapeFileReader.Tests
{
    public class ShapeFileReaderTests
    {
        #region Helpers

        /// <summary>
        /// Reversing BitConverter's bytes gives big-endian order on a little-endian host, e.g. 9994
        /// (0x270A) becomes 00 00 27 0A.
        /// </summary>
        private static byte[] BigEndian(int Value)
        {
            byte[] Bytes = BitConverter.GetBytes(Value);
            Array.Reverse(Bytes);
            return Bytes;
        }

        /// <summary>
        /// Writes a shapefile of the given type; each record's content is a list of ints and doubles, little endian.
        /// </summary>
        private static string WriteFile(int ShapeType, params object[][] Records)
        {
            string FileName = Path.GetTempFileName();
            using (BinaryWriter Writer = new BinaryWriter(File.Create(FileName)))
            {
                Writer.Write(BigEndian(9994));
                // Bytes 4 to 27 stay zero here; the file length at byte 24 is filled in after the
                // records are written.
                Writer.Write(new byte[24]);
                // Version and shape type use BinaryWriter's little-endian order.
                Writer.Write(1000);
                Writer.Write(ShapeType);
                // Zero-fills bytes 36 to 99, so the first record header starts at byte 100.
                Writer.Write(new byte[64]);
                for (int IdxRecord = 0; IdxRecord < Records.Length; IdxRecord++)
                {
                    Writer.Write(BigEndian(IdxRecord + 1));
                    // Content length is counted in 16-bit words, with 4 bytes per int and 8 per
                    // double, so the Point record {1, 1.5, 2.5} has 20 bytes and is written as 10.
                    Writer.Write(BigEndian(Records[IdxRecord].Sum(Value => Value is int ? 4 : 8) / 2));
                    foreach (object Value in Records[IdxRecord])
                    {
                        if (Value is int) Writer.Write((int)Value); else Writer.Write((double)Value);
                    }
                }
                // Seeks back to byte 24 to store the total length in words; a file with no records
                // stores 100 / 2 = 50.
                Writer.Seek(24, SeekOrigin.Begin);
                Writer.Write(BigEndian((int)Writer.BaseStream.Length / 2));
            }
            return FileName;
        }

        /// <summary>
        /// Writes an index file (.shx) of a Point file whose one record starts at word 50 and holds 10 words.
        /// </summary>
        private static string WriteIndexFile()
        {
            string FileName = WriteFile(1);
            // Appending leaves the stored length at 50 words, so the 8-byte index record is not
            // counted; Header(50) in the index test depends on this.
            using (FileStream Stream = new FileStream(FileName, FileMode.Append))
            {
                // One index record made of offset 50 and content length 10, both big-endian.
                Stream.Write(BigEndian(50).Concat(BigEndian(10)).ToArray(), 0, 8);
            }
            return FileName;
        }

        private static readonly string NL = Environment.NewLine;

        private static string Header(int FileLength)
        {
            // Point matches the type 1 files written by the report tests.
            return "FileCode: 9994" + NL + "FileLength: " + FileLength + NL + "Version: 1000" + NL + "ShapeType: Point" + NL;
        }

        private static object Parse(int ShapeType, params object[][] Records)
        {
            return new ShapeFileReader(WriteFile(ShapeType, Records)).ParseShapeFile();
        }

        private static string Text(List<JdPoint2D> Points)
        {
            return string.Join(" ", Points.Select(Point => Point.X + "," + Point.Y));
        }

        /// <summary>
        /// Runs Show, closing each message box it opens; returns the boxes' texts.
        /// </summary>
        private static List<string> Boxes(Action Show)
        {
            List<string> Texts = new List<string>();
            // Tick runs through the message loop that a shown box pumps, so open forms are swept
            // every 50 ms while Show is blocked.
            Timer Closer = new Timer { Interval = 50 };
            Closer.Tick += (Sender, Args) =>
            {
                foreach (Form Box in Application.OpenForms.Cast<Form>().ToList())
                {
                    // Every open form is expected to carry a private msgbox_text field, which
                    // holds the box's text.
                    Texts.Add((string)Box.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Box));
                    Box.Close();
                }
            };
            Closer.Start();
            Show();
            // Stopping once Show returns keeps later ticks from closing forms opened by other
            // code.
            Closer.Stop();
            return Texts;
        }

        // Polygon and PolyLine content: box, NumParts 2, NumPoints 5, parts 0 and 3, points
        private static readonly object[] TwoParts = { 0.0, 0.0, 9.0, 9.0, 2, 5, 0, 3, 1.0, 2.0, 3.0, 4.0, 5.0, 6.0, 7.0, 8.0, 9.0, 9.0 };

        /// <summary>
        /// Prefixes the shape type as the record's first int, e.g. Record(5, TwoParts) is a polygon
        /// record.
        /// </summary>
        private static object[] Record(int ShapeType, object[] Content)
        {
            return new object[] { ShapeType }.Concat(Content).ToArray();
        }

        #endregion

        [Fact]
        public void ReadsPointFile()
        {
            // Each record is shape type 1 followed by X and Y; a file with no records parses to an
            // empty list, not null.
            List<ShapeFilePoint> Points = (List<ShapeFilePoint>)Parse(1, new object[] { 1, 1.5, 2.5 }, new object[] { 1, -3.0, 4.0 });

            Assert.Equal(new[] { "1.5 2.5", "-3 4" }, Points.Select(Point => Point.X + " " + Point.Y));
            Assert.Empty((List<ShapeFilePoint>)Parse(1));
        }

        [Fact]
        public void ReadsPointZFile()
        {
            // A PointZ record holds X, Y, Z and M in that order.
            List<ShapeFilePointZ> Points = (List<ShapeFilePointZ>)Parse(11, new object[] { 11, 1.0, 2.0, 3.0, 4.0 }, new object[] { 11, 5.0, 6.0, 7.0, 8.0 });

            Assert.Equal(new[] { "1 2 3 4", "5 6 7 8" }, Points.Select(Point => Point.X + " " + Point.Y + " " + Point.Z + " " + Point.M));
        }

        [Fact]
        public void ReadsPolygonFileIntoRings()
        {
            // Part starts 0 and 3 split the five points into rings of three and two; the second
            // record has one part with one point.
            List<ShapeFilePolygon> Polygons = (List<ShapeFilePolygon>)Parse(5, Record(5, TwoParts), new object[] { 5, 0.0, 0.0, 1.0, 1.0, 1, 1, 0, 0.5, 0.5 });

            Assert.Equal(2, Polygons[0].Parts);
            Assert.Equal(new[] { "1,2 3,4 5,6", "7,8 9,9" }, Polygons[0].Rings.Select(Ring => Text(Ring.Points)));
            Assert.Equal(1, Polygons[1].Parts);
            Assert.Equal("0.5,0.5", Text(Polygons[1].Rings.Single().Points));
        }

        [Fact]
        public void ReadsPolygonZFilePastZAndMValues()
        {
            // Z range 0 to 5 followed by one Z per point; PolygonZM adds a second block of the
            // same size as M values.
            object[] Z = { 0.0, 5.0, 1.0, 2.0, 3.0, 4.0, 5.0 };
            object[] PolygonZ = Record(15, TwoParts.Concat(Z).ToArray());
            object[] PolygonZM = Record(15, TwoParts.Concat(Z).Concat(Z).ToArray());
            // The third record follows the one with M values, so it checks that reading stays
            // aligned after that longer record.
            List<ShapeFilePolygonZ> Polygons = (List<ShapeFilePolygonZ>)Parse(15, PolygonZ, PolygonZM, PolygonZ);

            Assert.Equal(3, Polygons.Count);
            foreach (ShapeFilePolygonZ Polygon in Polygons)
            {
                Assert.Equal(2, Polygon.Parts);
                Assert.Equal(new[] { "1,2 3,4 5,6", "7,8 9,9" }, Polygon.Rings.Select(Ring => Text(Ring.Points)));
            }
        }

        [Fact]
        public void ReadsPolyLineFileIntoParts()
        {
            // The second line has NumParts 1 and two points in one part.
            List<ShapeFilePolyLine> Lines = (List<ShapeFilePolyLine>)Parse(3, Record(3, TwoParts), new object[] { 3, 0.0, 0.0, 1.0, 1.0, 1, 2, 0, 0.0, 0.0, 1.0, 1.0 });

            Assert.Equal(new[] { 2, 1 }, Lines.Select(Line => Line.Parts));
            Assert.Equal(new[] { "1,2 3,4 5,6", "7,8 9,9" }, Lines[0].Rings.Select(Part => Text(Part.Points)));
            Assert.Equal("0,0 1,1", Text(Lines[1].Rings.Single().Points));
        }

        [Fact]
        public void SkipsNullShapeRecords()
        {
            // The record {0} is a null shape with 2 words of content, and it adds no entry to the
            // list.
            List<ShapeFilePoint> Points = (List<ShapeFilePoint>)Parse(1, new object[] { 1, 1.0, 2.0 }, new object[] { 0 }, new object[] { 1, 7.0, 8.0 });
            Assert.Equal(new[] { "1 2", "7 8" }, Points.Select(Point => Point.X + " " + Point.Y));

            ShapeFileReader Reader = new ShapeFileReader(WriteFile(1, new object[] { 0 }, new object[] { 1, 1.0, 2.0 }));
            // The calls must follow the file layout: file header first, then for each record its
            // header before its content.
            Reader.ReadFileHeader();
            Reader.ReadRecordHeader();
            Reader.ReadNullShapeRecord();
            Reader.ReadRecordHeader();
            // The second record is a Point, so reading it as a null shape throws with both type
            // names in the message.
            Assert.Contains("Record is not NullShape. Point found", Assert.Throws<Exception>(() => Reader.ReadNullShapeRecord()).Message);
        }

        [Fact]
        public void ParseIndexFileShowsHeaderAndFirstRecord()
        {
            List<string> Texts = Boxes(() => new ShapeFileReader(WriteIndexFile()).ParseIndexFile());

            // The header shows the unupdated length of 50, and the record stored as 10 words is
            // shown with ContentLength 20.
            Assert.Equal(new[] { Header(50), "Offset: 50" + NL + "ContentLength: 20" }, Texts);
        }

        [Fact]
        public void HeadersShowReports()
        {
            ShapeFileReader Reader = new ShapeFileReader(WriteFile(1, new object[] { 1, 1.0, 2.0 }));
            ShapeFileReader IndexReader = new ShapeFileReader(WriteIndexFile());
            // Reading the index header first leaves IndexReader at its first record header.
            IndexReader.ReadFileHeader();

            List<string> Texts = Boxes(() =>
            {
                Reader.ReadFileHeader().ShowReport();
                Reader.ReadRecordHeader().ShowReport();
                IndexReader.ReadIndexRecordHeader().ShowReport();
            });

            // The point file is a 100-byte header, an 8-byte record header and 20 bytes of
            // content, 128 bytes or 64 words.
            Assert.Equal(new[] { Header(64), "RecordNumber: 1" + NL + "ContentLength: 20", "Offset: 50" + NL + "ContentLength: 20" }, Texts);
        }

        [Fact]
        public void RefusesBadInput()
        {
            // Shape type 2 is refused, a PolyLine record in a Point file is refused, and NumParts
            // 1000 in a record far too short for it fails a count check.
            Assert.Contains("ShapeFileID 2 unknown", Assert.Throws<Exception>(() => Parse(2, new object[] { 2 })).Message);
            Assert.Contains("Record is not Point. PolyLine found", Assert.Throws<Exception>(() => Parse(1, Record(3, TwoParts))).Message);
            Assert.Contains("Count 1000 exceeds", Assert.Throws<Exception>(() => Parse(5, new object[] { 5, 0.0, 0.0, 1.0, 1.0, 1000, 1, 0, 0.5, 0.5 })).Message);
        }
    }
}
