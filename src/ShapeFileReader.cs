/*
 * Reads shapefile main files, and the header plus first entry of an index file, into lists of
 * point, pointZ, polyline, polygon and polygonZ objects. A ShapeFileReader keeps one BinaryReader
 * open on the file, and every read moves its shared position, so calls must follow the file
 * layout: ReadFileHeader first, then for each record ReadRecordHeader followed by the matching
 * record reader. ParseShapeFile does this: it reads the header, picks a Parse*File loop from the
 * header's shape type and returns that loop's list as an object. Record readers skip null-shape
 * records themselves, and ReadRecordHeader stores each record's end offset so ReadPolygonZRecord
 * can jump past trailing data.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Resources;
using System.Text;
using System.Drawing;

using ShapeFileReader.Properties;
using Teltatro;

namespace ShapeFileReader
{
    public class ShapeFileReader
    {
        private string FileName;
        /// <summary>
        /// Shared cursor over the whole file; each Read* method starts wherever the previous call
        /// stopped.
        /// </summary>
        private BinaryReader binaryReader = null;
        /// <summary>
        /// Set by ParseShapeFile; ParseIndexFile keeps its header in a local instead.
        /// </summary>
        private ShapeFileHeader FileHeader = null;
        private int blockIdx = 0;
        /// <summary>
        /// Absolute stream offset just past the current record's content, set by ReadRecordHeader
        /// and used by ReadPolygonZRecord to skip whatever it does not parse.
        /// </summary>
        private long RecordEnd = 0;

        #region Constructors

        public ShapeFileReader(string FileName)
        {
            this.FileName = FileName;

            // FileMode.Open throws if the file does not exist. The encoding only matters for
            // character reads; the methods here read raw bytes, integers and doubles.
            this.binaryReader = new BinaryReader(File.Open(FileName, FileMode.Open, FileAccess.Read), Encoding.Default);
            this.blockIdx = 0;

        }

        #endregion

        #region Read basic types

        /// <summary>
        /// Reads a 4-byte integer and passes it through JSystem.ReverseBytes. It is used for the
        /// fields the header comment marks as big endian: file code, file length and record or
        /// index header values.
        /// </summary>
        public uint ReadIntByteOrder1()
        {
   
            byte[] intBuf = binaryReader.ReadBytes(4);
            return JSystem.ReverseBytes(BitConverter.ToUInt32(intBuf, 0));
        }

        /// <summary>
        /// Reads a 4-byte integer in the host's byte order, with no reversal; used for version,
        /// shape type, part and point counts and part indices. If fewer than 4 bytes remain,
        /// ReadBytes returns a shorter array and BitConverter throws.
        /// </summary>
        public uint ReadIntByteOrder2()
        {
            byte[] intBuf = binaryReader.ReadBytes(4);        
            return BitConverter.ToUInt32(intBuf, 0);
        }

        #endregion

        /// <summary>
        /// True once the position reaches or passes the stream length; the record readers check it
        /// right after reading a shape type.
        /// </summary>
        public bool EOF()
        {
            return binaryReader.BaseStream.Position >= binaryReader.BaseStream.Length;
        }

        /// <summary>
        /// Rejects a count whose items could not fit in the bytes left. For example, with 40 bytes
        /// remaining, a count of 10 with 4 bytes each passes, and 11 throws. The long cast keeps
        /// count * bytesPerItem from overflowing for counts up to uint.MaxValue.
        /// </summary>
        private uint CheckCount(uint count, int bytesPerItem)
        {
            long remaining = binaryReader.BaseStream.Length - binaryReader.BaseStream.Position;
            if (count > int.MaxValue || (long)count * bytesPerItem > remaining)
                throw new Exception("Count " + count.ToString() + " exceeds the remaining data in the file");
            return count;
        }

        /// <summary>
        /// Translates a shape type code from the file into the enum. The two numberings differ
        /// (file code 5 becomes Polygon, whose enum value is 4), so raw codes must not be cast to
        /// the enum. Any code not listed throws.
        /// </summary>
        public ShapeFileContentType Int2ShapeType(uint iShapeType)
        {
            switch (iShapeType)
            {
                case 0:
                    return ShapeFileContentType.NullShape;
                case 1:
                    return ShapeFileContentType.Point;
                case 3:
                    return ShapeFileContentType.PolyLine;
                case 5:
                    return ShapeFileContentType.Polygon;
                case 8:
                    return ShapeFileContentType.MultiPoint;

                case 11:
                    return ShapeFileContentType.PointZ;
                case 13:
                    return ShapeFileContentType.PolyLineZ;
                case 15:
                    return ShapeFileContentType.PolygonZ;
                case 18:
                    return ShapeFileContentType.MultiPointZ;

                case 21:
                    return ShapeFileContentType.PointM;
                case 23:
                    return ShapeFileContentType.PolyLineM;
                case 25:
                    return ShapeFileContentType.PolygonM;
                case 28:
                    return ShapeFileContentType.MultiPointM;

                case 31:
                    return ShapeFileContentType.MultiPatch;


                default :
                    throw new Exception("ShapeFileID " + iShapeType.ToString() + " unknown in ReadFileHeader()");
            }
        }

        #region Read specific parts of the file

        /// <summary>
        /// Consumes exactly 100 bytes (4 + 20 + 4 + 4 + 4 + 64), leaving the stream at the first
        /// record header.
        /// </summary>
        public ShapeFileHeader ReadFileHeader()
        {
            ShapeFileHeader header = new ShapeFileHeader();

            // File Header
            header.FileCode = ReadIntByteOrder1(); // enforced to big endian
            this.binaryReader.ReadBytes(20);    // Unused bytes - thrown away
            // Kept in 16-bit words as read and not doubled, unlike the record ContentLength; a
            // value of 50 means 100 bytes.
            header.FileLength = ReadIntByteOrder1() ; //2 bytes are 16-bit word
            header.Version = ReadIntByteOrder2();
            // The raw code is converted right away, so an unknown shape type fails here, before
            // the bounding-box bytes are skipped.
            uint iShapeType               = ReadIntByteOrder2();
            header.ShapeType = Int2ShapeType(iShapeType);
            // Thrown away unused bytes
            // (4)Doubles xmin, ymin, xmax, ymax; (2)Doubles zmin, zmax; (2)Doubles mmin, mmax
            this.binaryReader.ReadBytes(64); 
           
            return header;
        }

        /// <summary>
        /// Reads the 8-byte record header. The stored length is in 16-bit words, so it is doubled
        /// to bytes. Example: a length field of 28 gives 56 bytes; with the header ending at offset
        /// 108, RecordEnd becomes 164.
        /// </summary>
        public ShapeRecordHeader ReadRecordHeader()
        {
            ShapeRecordHeader header = new ShapeRecordHeader();
            header.RecordNumber = ReadIntByteOrder1() ;
            header.ContentLength = ReadIntByteOrder1() * 2 ;
            this.RecordEnd = this.binaryReader.BaseStream.Position + header.ContentLength;
            return header;
        }

        
        /// <summary>
        /// Reads one 8-byte index entry. ContentLength is doubled to bytes as in ReadRecordHeader,
        /// but Offset is stored unscaled, still in 16-bit words.
        /// </summary>
        public IndexFileRecordHeader ReadIndexRecordHeader()
        {
            IndexFileRecordHeader header = new IndexFileRecordHeader();
            header.Offset = ReadIntByteOrder1() ;
            header.ContentLength = ReadIntByteOrder1() * 2;
            return header;
        }

        #endregion

        /// <summary>
        /// Reads the index file header and the first index entry, showing each in a modal message
        /// box. No further entries are read.
        /// </summary>
        public void ParseIndexFile()
        {
            ShapeFileHeader FileHeader = this.ReadFileHeader();
            FileHeader.ShowReport();

            IndexFileRecordHeader RecordHeader = ReadIndexRecordHeader();
            RecordHeader.ShowReport();

        }

        /// <summary>
        /// Must run with the stream at offset 0, because it starts by reading the file header. The
        /// result is a List of the matching record class, boxed as object, so callers must cast it
        /// according to FileHeader.ShapeType.
        /// </summary>
        public object ParseShapeFile()
        {
            FileHeader = this.ReadFileHeader();

            switch (FileHeader.ShapeType)
            {

                case ShapeFileContentType.Point:
                    return ParsePointFile();

                case ShapeFileContentType.PointZ:
                    return ParsePointZFile();

                case ShapeFileContentType.Polygon:
                    return ParsePolygonFile();

                case ShapeFileContentType.PolygonZ:
                    return ParsePolygonZFile();

                case ShapeFileContentType.PolyLine:
                    return ParsePolyLineFile();


                // MultiPoint, like every type without a case here (NullShape and the M and other Z
                // variants), ends with a null result after only the header has been read.
                case ShapeFileContentType.MultiPoint:
                    break;
            }

            return null;
        }

        /// <summary>
        /// Reads records until the stream ends. Null-shape records are skipped inside
        /// ReadPolygonRecord, so the list can hold fewer entries than the file has records.
        /// </summary>
        public List<ShapeFilePolygon> ParsePolygonFile()
        {
            List<ShapeFilePolygon> PolygonRecords = new List<ShapeFilePolygon>();

            while (this.binaryReader.BaseStream.Position < this.binaryReader.BaseStream.Length)
            {
                // The returned header is not used here. The call still matters: it moves past the
                // 8 header bytes and sets RecordEnd before the record body is read.
                ShapeRecordHeader RecordHeader = this.ReadRecordHeader();
                ShapeFilePolygon PolygonRecord = ReadPolygonRecord();

                // A null result means the file ended inside a run of null-shape records, so
                // nothing is added.
                if (PolygonRecord != null) PolygonRecords.Add(PolygonRecord);
            }
   
            return PolygonRecords;
        }


        #region ParseShapeZFile, ParsePolygonZFile
        /// <summary>
        /// Same loop as ParsePolygonFile for PolygonZ records. ReadPolygonZRecord relies on the
        /// RecordEnd set by the header read just before it.
        /// </summary>
        public List<ShapeFilePolygonZ> ParsePolygonZFile()
        {
            List<ShapeFilePolygonZ> PolygonZRecords = new List<ShapeFilePolygonZ>();

            while (this.binaryReader.BaseStream.Position < this.binaryReader.BaseStream.Length)
            {
                ShapeRecordHeader RecordHeader = this.ReadRecordHeader();
                ShapeFilePolygonZ PolygonZRecord = ReadPolygonZRecord();

                if (PolygonZRecord != null) PolygonZRecords.Add(PolygonZRecord);
            }

            return PolygonZRecords;
        }
        #endregion


        /// <summary>
        /// Same record loop as ParsePolygonFile, reading PolyLine records.
        /// </summary>
        public List<ShapeFilePolyLine> ParsePolyLineFile()
        {
            List<ShapeFilePolyLine> PolyLineRecords = new List<ShapeFilePolyLine>();

            while (this.binaryReader.BaseStream.Position < this.binaryReader.BaseStream.Length)
            {
                ShapeRecordHeader RecordHeader = this.ReadRecordHeader();
                ShapeFilePolyLine PolyLineRecord = ReadPolyLineRecord();

                if (PolyLineRecord != null) PolyLineRecords.Add(PolyLineRecord);
            }

            return PolyLineRecords;
        }

        #region ParseShapePointFile, ParsePointZFile
        /// <summary>
        /// Same record loop, reading 2D Point records of 16 coordinate bytes each.
        /// </summary>
        public List<ShapeFilePoint> ParsePointFile()
        {
            List<ShapeFilePoint> PointRecords = new List<ShapeFilePoint>();

            while (this.binaryReader.BaseStream.Position < this.binaryReader.BaseStream.Length)
            {
                ShapeRecordHeader RecordHeader = this.ReadRecordHeader();
                ShapeFilePoint PointRecord = ReadPointRecord();

                if (PointRecord != null) PointRecords.Add(PointRecord);
            }

            return PointRecords;
        }

        /// <summary>
        /// Same record loop, reading PointZ records.
        /// </summary>
        public List<ShapeFilePointZ> ParsePointZFile()
        {
            List<ShapeFilePointZ> PointZRecords = new List<ShapeFilePointZ>();

            while (this.binaryReader.BaseStream.Position < this.binaryReader.BaseStream.Length)
            {
                ShapeRecordHeader RecordHeader = this.ReadRecordHeader();
                ShapeFilePointZ PointZRecord = ReadPointZRecord();

                if (PointZRecord != null) PointZRecords.Add(PointZRecord);
            }

            return PointZRecords;
        }
        #endregion


        /// <summary>
        /// Reads a shape type and accepts only code 0. A code not known to Int2ShapeType throws
        /// from there, before this method's own message is built.
        /// </summary>
        public void ReadNullShapeRecord()
        {
            uint iShapeType = ReadIntByteOrder2();
            if (Int2ShapeType(iShapeType) != ShapeFileContentType.NullShape)
                throw new Exception("Record is not NullShape. " + Int2ShapeType(iShapeType).ToString()+ " found");

        }


        #region Read points
        /// <summary>
        /// Reads the next Point record, skipping null shapes (null when only null shapes are left); throws if another record type is found.
        /// </summary>
        public ShapeFilePoint ReadPointRecord()
        {
            ShapeFilePoint PointRecord = new ShapeFilePoint();

            ShapeFileContentType mShapeType = ShapeFileContentType.NullShape;
            uint iShapeType;
            // Skips null-shape records. A null record's content is just its 4-byte type, so the
            // next bytes are the following record's header, which the loop reads before trying the
            // next shape type.
            do
            {
                iShapeType = ReadIntByteOrder2();
                mShapeType = Int2ShapeType(iShapeType);
                // Checked after the type is read, so a null shape that is the last record in the
                // file makes the method return null instead of reading a header past the end.
                if (EOF()) return null;
                // This consumes the next record's header in place of the caller's loop and moves
                // RecordEnd to that record.
                if (mShapeType == ShapeFileContentType.NullShape) this.ReadRecordHeader();
            } while (mShapeType == ShapeFileContentType.NullShape);

            if (mShapeType != ShapeFileContentType.Point)
                throw new Exception("Record is not Point. " + mShapeType.ToString() + " found");

            // A Point body is two little-endian doubles, 16 bytes, read by
            // BinaryReader.ReadDouble.
            PointRecord.X = binaryReader.ReadDouble();
            PointRecord.Y = binaryReader.ReadDouble();

            return PointRecord;
        }


        /// <summary>
        /// Reads the next PointZ record, skipping null shapes (null when only null shapes are left); throws if another record type is found.
        /// </summary>
        public ShapeFilePointZ ReadPointZRecord()
        {
            ShapeFilePointZ PointRecord = new ShapeFilePointZ();

            ShapeFileContentType mShapeType = ShapeFileContentType.NullShape;
            uint iShapeType;
            do
            {
                iShapeType = ReadIntByteOrder2();
                mShapeType = Int2ShapeType(iShapeType);
                if (EOF()) return null;
                if (mShapeType == ShapeFileContentType.NullShape) this.ReadRecordHeader();
            } while (mShapeType == ShapeFileContentType.NullShape);

            if (mShapeType != ShapeFileContentType.PointZ)
                throw new Exception("Record is not PointZ. " + mShapeType.ToString() + " found");

            // Reads four doubles in the order X, Y, Z, M, 32 bytes in all.
            PointRecord.X = binaryReader.ReadDouble();
            PointRecord.Y = binaryReader.ReadDouble();
            PointRecord.Z = binaryReader.ReadDouble();
            PointRecord.M = binaryReader.ReadDouble();

            return PointRecord;
        }
        #endregion

        #region Read polylines
        /// <summary>
        /// Reads the next PolyLine record, skipping null shapes (null when only null shapes are left); throws if another record type is found.
        /// </summary>
        public ShapeFilePolyLine ReadPolyLineRecord()
        {
            ShapeFilePolyLine PolyLineRecord = new ShapeFilePolyLine();

            ShapeFileContentType mShapeType = ShapeFileContentType.NullShape;
            uint iShapeType;
            do
            {
                iShapeType = ReadIntByteOrder2();
                mShapeType = Int2ShapeType(iShapeType);
                if (EOF()) return null;
                if (mShapeType == ShapeFileContentType.NullShape) this.ReadRecordHeader();
            } while (mShapeType == ShapeFileContentType.NullShape);

            if (mShapeType != ShapeFileContentType.PolyLine)
                throw new Exception("Record is not PolyLine. " + mShapeType.ToString() + " found");

            // box
            double Xmin = this.binaryReader.ReadDouble();
            double Ymin = this.binaryReader.ReadDouble();
            double Xmax = this.binaryReader.ReadDouble();
            double Ymax = this.binaryReader.ReadDouble();
            // Each part index is a 4-byte integer, so the count is checked against 4 bytes per
            // part before the array is allocated.
            uint NumberOfParts = CheckCount(ReadIntByteOrder2(), 4);
            PolyLineRecord.Parts = (int)NumberOfParts;

            // Point count, in points; each point later takes 16 bytes of X and Y.
            uint NumberOfPoints = ReadIntByteOrder2();

            // Read Parts
            int[] Parts = new int[PolyLineRecord.Parts];
     
            // Parts holds the index of the first point of each part, in file order.
            for (int IdxPart = 0; IdxPart < NumberOfParts; IdxPart++)
                Parts[IdxPart] = (int)ReadIntByteOrder2();

            // read points
            ShapeFilePolyLinePart CurrentPart = null;
            int IdxCurrPart = 0;
            // Points are assigned to parts by their start indices. Example: Parts = {0, 3} and 5
            // points: point 0 opens the first part, point 3 closes it after 3 points and opens the
            // second, which gets points 3 and 4.
            for (int IdxPt = 0; IdxPt < NumberOfPoints; IdxPt++)
            {
                // The bounds test stops matching once all start indices are used. A start index
                // that repeats or is never reached opens no new part, so Rings can have fewer
                // entries than Parts.
                if ((IdxCurrPart < Parts.Length) && (IdxPt == Parts[IdxCurrPart]))
                {
                    if (CurrentPart != null)
                    {
                        PolyLineRecord.Rings.Add(CurrentPart);
                    }

                    CurrentPart = new ShapeFilePolyLinePart();
                    IdxCurrPart++;
                }

                double X = this.binaryReader.ReadDouble();
                double Y = this.binaryReader.ReadDouble();
                CurrentPart.Points.Add(new JdPoint2D(X, Y));
            }
            // The last open part is never closed inside the loop, so it is added here.
            PolyLineRecord.Rings.Add(CurrentPart);

            return PolyLineRecord;
        }
        #endregion

        #region Read polygons
        /// <summary>
        /// Reads the next Polygon record, skipping null shapes (null when only null shapes are left); throws if another record type is found.
        /// </summary>
        public ShapeFilePolygon ReadPolygonRecord()
        {
            ShapeFilePolygon PolygonRecord = new ShapeFilePolygon();

            ShapeFileContentType mShapeType = ShapeFileContentType.NullShape;
            uint iShapeType;
            do
            {
                iShapeType = ReadIntByteOrder2();
                mShapeType = Int2ShapeType(iShapeType);
                if (EOF()) return null;
                if (mShapeType == ShapeFileContentType.NullShape) this.ReadRecordHeader();
            } while (mShapeType == ShapeFileContentType.NullShape);

            if (mShapeType != ShapeFileContentType.Polygon)
                throw new Exception("Record is not Polygon. " + mShapeType.ToString() + " found");

            // box
            double Xmin = this.binaryReader.ReadDouble();
            double Ymin = this.binaryReader.ReadDouble();
            double Xmax = this.binaryReader.ReadDouble();
            double Ymax = this.binaryReader.ReadDouble();
            // Same layout as a PolyLine body: 32-byte box, part count, point count, part start
            // indices, then X and Y pairs.
            uint NumberOfParts = CheckCount(ReadIntByteOrder2(), 4);
            PolygonRecord.Parts = (int) NumberOfParts;

            uint NumberOfPoints = ReadIntByteOrder2();

            // Read Parts
            int[] Parts = new int[PolygonRecord.Parts];
     
            for (int IdxPart = 0; IdxPart < NumberOfParts; IdxPart++)
                Parts[IdxPart] = (int)ReadIntByteOrder2();

            // read points
            ShapeFilePolygonRing CurrentPart = null;
            int IdxCurrPart = 0;
            for (int IdxPt = 0; IdxPt < NumberOfPoints; IdxPt++)
            {
                // Same part-splitting rule as in ReadPolyLineRecord: a new ring starts when the
                // point index reaches the next stored start index.
                if ((IdxCurrPart < Parts.Length) && (IdxPt == Parts[IdxCurrPart]))
                {
                    if (CurrentPart != null)
                    {
                        PolygonRecord.Rings.Add(CurrentPart);
                    }

                    CurrentPart = new ShapeFilePolygonRing();
                    IdxCurrPart++;
                }

                double X = this.binaryReader.ReadDouble();
                double Y = this.binaryReader.ReadDouble();
                CurrentPart.Points.Add(new JdPoint2D(X, Y));
            }
            // Adds the ring still open when the loop ends.
            PolygonRecord.Rings.Add(CurrentPart);

            return PolygonRecord;
        }
        #endregion

        #region Read Z and M polygons

        /// <summary>
        /// Reads the next PolygonZ record, skipping null shapes (null when only null shapes are left); throws if another record type is found.
        /// </summary>
        public ShapeFilePolygonZ ReadPolygonZRecord()
        {
            ShapeFilePolygonZ PolygonZRecord = new ShapeFilePolygonZ();
         
            ShapeFileContentType mShapeType = ShapeFileContentType.NullShape;
            uint iShapeType;
            do
            {
                iShapeType = ReadIntByteOrder2();
                mShapeType = Int2ShapeType(iShapeType);
                if (EOF()) return null;
                if (mShapeType == ShapeFileContentType.NullShape) this.ReadRecordHeader();
            } while (mShapeType == ShapeFileContentType.NullShape);

            if (mShapeType != ShapeFileContentType.PolygonZ)
                throw new Exception("Record is not PolygonZ. " + mShapeType.ToString() + " found");
            
            // box
            double Xmin = this.binaryReader.ReadDouble();
            double Ymin = this.binaryReader.ReadDouble();
            double Xmax = this.binaryReader.ReadDouble();
            double Ymax = this.binaryReader.ReadDouble();
            // The part count is checked against 4 bytes per index, as in the 2D readers.
            uint NumberOfParts = CheckCount(ReadIntByteOrder2(), 4);
            PolygonZRecord.Parts = (int)NumberOfParts;

            uint NumberOfPoints = ReadIntByteOrder2();

            // Read Parts
            int[] Parts = new int[PolygonZRecord.Parts];
     
            for (int IdxPart = 0; IdxPart < NumberOfParts; IdxPart++)
                Parts[IdxPart] = (int)ReadIntByteOrder2();

            // read points
            ShapeFilePolygonZRing CurrentPart = null;
            int IdxCurrPart = 0;
            // The X and Y pairs are split into rings by start index, the same way as in
            // ReadPolygonRecord.
            for(int IdxPt=0; IdxPt<NumberOfPoints; IdxPt++)
            {
                if ((IdxCurrPart < Parts.Length) && (IdxPt == Parts[IdxCurrPart]))
                {
                    if (CurrentPart != null)
                    {
                        PolygonZRecord.Rings.Add(CurrentPart);
                    }

                    CurrentPart = new ShapeFilePolygonZRing();
                    IdxCurrPart++;
                }

                double X = this.binaryReader.ReadDouble();
                double Y = this.binaryReader.ReadDouble();
                CurrentPart.Points.Add(new JdPoint2D(X, Y));
            }
            PolygonZRecord.Rings.Add(CurrentPart);

            // The Z range follows all X and Y pairs; it is read to move past it and is not stored.
            double Zmin = this.binaryReader.ReadDouble();
            double Zmax = this.binaryReader.ReadDouble();

            // One Z value per point, read and discarded. After this loop the position is set to
            // RecordEnd, which skips any M block and depends on ReadRecordHeader having run for
            // this record.
            for (int IdxPt = 0; IdxPt < NumberOfPoints; IdxPt++)
            {
                double Z = this.binaryReader.ReadDouble();
            }
            // optional M range and M values: go on at the record's end
            this.binaryReader.BaseStream.Position = this.RecordEnd;

            return PolygonZRecord;
        }
        #endregion
    }

    #region Shape File structures

    /// <summary>
    /// Internal numbering, distinct from the file's shape type codes; Int2ShapeType maps one to the
    /// other.
    /// </summary>
    public enum ShapeFileContentType
    {
        NullShape = 0,
        Point = 1,
        MultiPoint = 2,
        PolyLine = 3,
        Polygon = 4,
        PointM=5,
        MultiPointM=6,
        PolyLineM=7,
        PolygonM=8,
        PointZ=9,
        MultiPointZ=10,
        PolyLineZ=11,
        PolygonZ=12,
        MultiPatch=13
    }


    /// <summary>
    /// Fields from the 100-byte main file header that ReadFileHeader keeps; the skipped bytes and
    /// bounding box are not stored.
    /// </summary>
    public class ShapeFileHeader
    {
        public uint FileCode;
        /// <summary>
        /// In 16-bit words, as read from the file.
        /// </summary>
        public uint FileLength;
        public uint Version;
        public ShapeFileContentType ShapeType;

        /// <summary>
        /// Builds one line per field and shows it in a modal message box, which blocks until the
        /// user closes it.
        /// </summary>
        public void ShowReport()
        {
            string msg = "";
            msg += "FileCode: "   + this.FileCode + Environment.NewLine;
            msg += "FileLength: " + this.FileLength + Environment.NewLine;
            msg += "Version: "    + this.Version + Environment.NewLine;
            msg += "ShapeType: "  + this.ShapeType + Environment.NewLine;

            MessageBox.Show(msg);
        }
    }


    /// <summary>
    /// Holds one record header as returned by ReadRecordHeader.
    /// </summary>
    public class ShapeRecordHeader
    {
        public uint RecordNumber;
        /// <summary>
        /// In bytes, already doubled from the stored word count.
        /// </summary>
        public uint ContentLength;

        public void ShowReport()
        {
            MessageBox.Show("RecordNumber: "   + this.RecordNumber + Environment.NewLine +
                            "ContentLength: " + this.ContentLength);
        }
    }


    /// <summary>
    /// One index file entry as returned by ReadIndexRecordHeader.
    /// </summary>
    public class IndexFileRecordHeader
    {
        /// <summary>
        /// In 16-bit words, not scaled to bytes.
        /// </summary>
        public uint Offset;
        public uint ContentLength;

        /// <summary>
        /// Shows the offset and length in a modal message box.
        /// </summary>
        public void ShowReport()
        {
            MessageBox.Show("Offset: "   + this.Offset + Environment.NewLine +
                            "ContentLength: " + this.ContentLength);
        }
    }
    #endregion



    #region Polylines
    /// <summary>
    /// Parts stays -1 until a record is read into it. After that it is the part count from the
    /// file, and Rings holds one entry for each part whose start index was reached.
    /// </summary>
    public class ShapeFilePolyLine
    {
        public int Parts = -1;
        public List<ShapeFilePolyLinePart> Rings = new List<ShapeFilePolyLinePart>();
    }


    /// <summary>
    /// X and Y points of one part, in file order.
    /// </summary>
    public class ShapeFilePolyLinePart
    {
        public List<JdPoint2D> Points = new List<JdPoint2D>();
    }
    #endregion

    #region Polygons
    /// <summary>
    /// Same shape as ShapeFilePolyLine: Parts is -1 until read, and Rings holds the rings built
    /// from the part start indices.
    /// </summary>
    public class ShapeFilePolygon
    {
        public int Parts = -1;
        public List<ShapeFilePolygonRing> Rings = new List<ShapeFilePolygonRing>();
    }


    /// <summary>
    /// X and Y points of one ring, in file order.
    /// </summary>
    public class ShapeFilePolygonRing
    {
        public List<JdPoint2D> Points = new List<JdPoint2D>();
    }
    #endregion

    #region PolygonZ


    /// <summary>
    /// Holds only the 2D geometry of a PolygonZ record; the Z and M values are read past and
    /// dropped.
    /// </summary>
    public class ShapeFilePolygonZ
    {
        public int Parts = -1;
        public List<ShapeFilePolygonZRing> Rings = new List<ShapeFilePolygonZRing>();
    }

    /// <summary>
    /// X and Y points of one ring; no Z values are kept.
    /// </summary>
    public class ShapeFilePolygonZRing
    {
        public List<JdPoint2D> Points = new List<JdPoint2D>();
    }

    #endregion

    #region Point

   
    /// <summary>
    /// Coordinates of one 2D Point record.
    /// </summary>
    public class ShapeFilePoint
    {
        public double X;
        public double Y;
    }


    /// <summary>
    /// X, Y, Z and M of one PointZ record, filled in that order by ReadPointZRecord.
    /// </summary>
    public class ShapeFilePointZ
    {
        public double X;
        public double Y;
        public double Z;
        public double M;
    }

    #endregion
}
