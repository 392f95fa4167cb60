/*
 * Reads the shapefile named by the first argument and prints one line per record, or calls
 * ParseIndexFile instead when the path ends in .shx. Main picks the path by extension.
 * ParseShapeFile returns an untyped list, or null. Describe formats each record by its concrete
 * type, and Parts joins the point lists of polygon and polyline records. Any exception prints its
 * message to standard error and makes the exit code 1.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Teltatro;

namespace ShapeFileReader.Example
{
    /// <summary>
    /// Prints the records of a .shp file, one line each, or shows the header boxes of a .shx file.
    /// </summary>
    public class Program
    {
        public static int Main(string[] Args)
        {
            // With no arguments, Args[0] throws IndexOutOfRangeException, which is caught and
            // reported like any read failure.
            try
            {
                ShapeFileReader Reader = new ShapeFileReader(Args[0]);
                // ToLower makes the check case-insensitive, so .SHX also takes the index path, and
                // every other extension is parsed as a shape file.
                if (Path.GetExtension(Args[0]).ToLower() == ".shx")
                {
                    Reader.ParseIndexFile();
                    return 0;
                }

                object Records = Reader.ParseShapeFile();
                // Null means the reader produced no list for this shape type; it is reported but
                // still exits 0.
                if (Records == null)
                {
                    Console.WriteLine("This shape type is not read.");
                    return 0;
                }

                // Cast to non-generic IEnumerable because the element type of the returned list
                // depends on the shape type.
                foreach (object Record in (IEnumerable)Records)
                    Console.WriteLine(Describe(Record));
                return 0;
            }
            catch (Exception Ex)
            {
                Console.Error.WriteLine(Ex.Message);
                return 1;
            }
        }

        private static string Describe(object Record)
        {
            switch (Record)
            {
                case ShapeFilePoint Point:
                    return Point.X + " " + Point.Y;
                case ShapeFilePointZ Point:
                    return Point.X + " " + Point.Y + " " + Point.Z + " " + Point.M;
                case ShapeFilePolygon Polygon:
                    return Parts(Polygon.Parts, Polygon.Rings.Select(Ring => Ring.Points));
                case ShapeFilePolygonZ Polygon:
                    return Parts(Polygon.Parts, Polygon.Rings.Select(Ring => Ring.Points));
                case ShapeFilePolyLine Line:
                    return Parts(Line.Parts, Line.Rings.Select(Part => Part.Points));
            }
            return Record.ToString();
        }

        private static string Parts(int Count, IEnumerable<List<JdPoint2D>> Rings)
        {
            // Count comes from the record's Parts field, not from the rings, e.g. 2 with rings
            // (1,2),(3,4) and (7,8) gives "2 parts: 1,2 3,4 | 7,8".
            return Count + " parts: " + string.Join(" | ", Rings.Select(Points => string.Join(" ", Points.Select(Point => Point.X + "," + Point.Y))));
        }
    }
}
