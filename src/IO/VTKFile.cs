/*
 * Reads and writes legacy ASCII VTK polygon-data files. The file-name constructor stores the name
 * and calls readVTK. readVTK scans forward line by line for the ASCII tag, then DATASET POLYDATA,
 * then the POINTS, POLYGONS and CELL_DATA sections in that order. It fills the inherited points
 * and polygons arrays, plus optional per-polygon colors and per-cell labels. Each header count
 * passes through checkedCount, which bounds it by the file's byte length before any array is
 * allocated, and the static writeVTK emits the same section layout that readVTK expects.
 */
namespace Mesh.IO {
  using System;
  using System.Globalization;
  using System.IO;

  public class VTKFile : MeshReader {
    /// <summary>
    /// Stays -1 until a POLYGONS header is read; it then holds that header's third number, the
    /// total count of integers in the polygon list.
    /// </summary>
    private int numEdges = -1;
    /// <summary>
    /// Null unless the first polygon line carries extra tokens; in that case it holds one
    /// three-entry array per polygon.
    /// </summary>
    private float[][] polygonColorCoding;
    private int[] labels;
    protected string meshFilename;

    /*  constructors   */
    public VTKFile() {
    }
    
    public VTKFile(string fileName): base() {
      this.meshFilename = fileName;
      this.readVTK(fileName);
    }

    /*     properties  */
    public float[][] PolygonColorCoding {
      get {
        return this.polygonColorCoding;
      }
    }

    public int NumEdges {
      get {
        return this.numEdges;
      }
    } // NumEdges

    public int[] Labels {
      get {
        return this.labels;
      }
    } // Labels

    public string MeshFileName {
      get {
        return this.meshFilename;
      }
    }

    /*     methods     */
    public void readVTK(string fileName) {
      //Read .VTK-file
      int numPoints = 0;
      int numPolys = 0;
      // Set when CELL_DATA appears before DATASET POLYDATA; readVTK then skips every parsing step
      // and loads nothing.
      bool isData = false;
      FileInfo inFile = new FileInfo(fileName);
      using TextReader text = inFile.OpenText();
      string input;
      do {
        input = text.ReadLine();
      } while (input != null && ! input.Contains("ASCII"));
      if (input == null)
        throw new System.Exception("no tag ASCII found in file " + fileName);
      while (input != null) {
        if (input.Contains("DATASET ") && input.Contains("POLYDATA") ) break;
        if (input.Contains("CELL_DATA") ) {
          isData = true;
          break;
        }
        input = text.ReadLine();
      } // end while
      if (!isData ) {
        if (input == null)
          throw new System.Exception("no tag DATASET POLYDATA found");
        // read the points
        do {
          input = text.ReadLine();
        } while (input != null && ! input.Contains("POINTS"));
        if (input == null)
          throw new System.Exception("no tag POINTS found");

        // For a header such as "POINTS 4 double", token 1 is the count; splitting on single spaces
        // means a doubled space would shift the tokens.
        string[] tokenSplit = input.Split(' ');
        numPoints = checkedCount(tokenSplit[1], inFile.Length);

        this.points = new double[numPoints][];
        for (int i = 0; i < numPoints; i++) {
          input = text.ReadLine();
          tokenSplit = input.Split(' ');
          double[] point = new double[3];
          // Parsing with the invariant culture makes '.' the decimal separator whatever the
          // machine locale; tokens after the third are ignored.
          point[0] = Double.Parse(tokenSplit[0], CultureInfo.InvariantCulture);
          point[1] = Double.Parse(tokenSplit[1], CultureInfo.InvariantCulture);
          point[2] = Double.Parse(tokenSplit[2], CultureInfo.InvariantCulture);
          this.points[i] = point;
        }
        // read the polygons
        do {
          input = text.ReadLine();
        } while (input != null && ! input.Contains("POLYGONS"));
        if (input == null)
          throw new System.Exception("no tag POLYGONS found");

        tokenSplit = input.Split(' ');
        numPolys = checkedCount(tokenSplit[1], inFile.Length);
        this.numEdges = Convert.ToInt32(tokenSplit[2]);
        this.polygons = new int[numPolys][];
        bool hasColorCoding = false;
        for (int i = 0; i < numPolys; i++ ) {
          input = text.ReadLine();
          tokenSplit = input.Split(' ');
          // For the line "3 0 1 2" the size is 3 and the indices are 0, 1, 2; the bounds check
          // below guarantees that many index tokens follow.
          int numPointsSubPoly = Convert.ToInt16(tokenSplit[0]);
          if (numPointsSubPoly < 0 || numPointsSubPoly > tokenSplit.Length - 1)
            throw new System.Exception("invalid polygon size " + tokenSplit[0]);
          int[] polygon = new int[numPointsSubPoly];
          // The color decision is made once, from the first polygon, and is then applied to every
          // polygon. "3 0 1 2 " splits into 5 tokens with an empty last one, which counts as a
          // trailing space, so no colors are read. "3 0 1 2 255 0 0" splits into 7 tokens, so
          // colors come from tokens 4 to 6.
          if (i == 0) {
            int lengthTokenSplit = tokenSplit.Length;
            if (lengthTokenSplit > numPointsSubPoly + 1)
              if (!(lengthTokenSplit == numPointsSubPoly + 2 
                && (tokenSplit[lengthTokenSplit - 1]).CompareTo("") == 0)) {
                  hasColorCoding = true;
                  this.polygonColorCoding = new float[numPolys][];
                }
          }
          for (int j = 0; j < numPointsSubPoly; j++)
            polygon[j] = Convert.ToInt32(tokenSplit[j+1]);
          this.polygons[i] = polygon;
          if (hasColorCoding) {
            float[] colors = new float[3];
            for (int k = 0; k < 3; k++)
              colors[k] = Convert.ToInt16(tokenSplit[numPointsSubPoly + 1 + k]);
            this.polygonColorCoding[i] = colors;
          } // end if hasColorCoding
        } // end for numPolys
        // read the cell data
        do {
          input = text.ReadLine();
        } while (input != null && ( ! input.Contains("CELL_DATA")) );
        // A missing CELL_DATA section is not an error: geometry is kept and labels stays null.
        if (input == null) {
          System.Console.WriteLine("no tag CELL_DATA found");
          return;
        }

        tokenSplit = input.Split(' ');
        int numLabels = checkedCount(tokenSplit[1], inFile.Length);
        this.labels = new int[numLabels];
        
        // These two lines are expected to be the SCALARS and LOOKUP_TABLE headers that writeVTK
        // emits.
        input = text.ReadLine();
        input = text.ReadLine();
        for (int i = 0; i < numLabels; i++ ) {
          input = text.ReadLine();
          tokenSplit = input.Split(' ');
          // Only the first token on each label line is used.
          int label = Convert.ToInt32(tokenSplit[0]);
          this.labels[i] = label;
        } // end for numLabels
      } // end if isData

    } // end readVTK

    /// <summary>
    /// Example: in a 500-byte file, a header declaring 1000 points is rejected before the array is
    /// created.
    /// </summary>
    private static int checkedCount(string token, long limit) {
      // every element occupies at least one line, so no count can exceed the file length
      int count = Convert.ToInt32(token);
      if (count < 0 || count > limit)
        throw new System.Exception("invalid element count " + token);
      return count;
    }

    /// <summary>
    /// points is an n-by-3 table, so points.Length/3 gives the row count; for example, 12 elements
    /// means 4 points.
    /// </summary>
    static public void writeVTK(string fileName, double[,] points, int[][] polygons, int numEdges, int[] labels) {

      if (! fileName.EndsWith(".vtk") ) fileName = fileName + ".vtk";
      FileInfo outFile = new FileInfo(fileName);
      StreamWriter output = new StreamWriter(outFile.Create());
      output.WriteLine("# vtk DataFile Version 1.0");
      output.Write("Generator=TriangleMesh.java, ");
      output.Write("Date");
      output.WriteLine("\nASCII\nDATASET POLYDATA\nPOINTS " 
        + (points.Length/3) + " double");

      for (int i = 0; i < points.Length/3; i++) {
        output.WriteLine(points[i, 0].ToString(CultureInfo.InvariantCulture) + " " 
          + points[i, 1].ToString(CultureInfo.InvariantCulture) + " "
          + points[i, 2].ToString(CultureInfo.InvariantCulture));
      }
      if (polygons != null) {
        int numGridPoints = 0;
        for (int i = 0; i < polygons.Length; i++){
          numGridPoints = numGridPoints + polygons[i].Length;
        }
        // The second number counts every index plus one size entry per polygon: two triangles give
        // 6 + 2 = 8.
        output.WriteLine("\nPOLYGONS " + polygons.Length + " "
          + (numGridPoints + polygons.Length));
        for (int i = 0; i < polygons.Length; i++) {
          // Each polygon line ends with a trailing space, which readVTK's first-polygon check
          // reads as no color coding.
          output.Write(polygons[i].Length + " ");
          for (int k = 0; k < polygons[i].Length; k++) {
            output.Write(polygons[i][k] + " ");
          }
          output.Write("\n");
        }
      }
      else
        output.WriteLine("\nPOLYGONS 0 0");
      if (labels != null) {
        // This matches what readVTK consumes: a count, two skipped header lines, then one label
        // per line.
        output.WriteLine("\nCELL_DATA " + labels.Length);
        output.WriteLine("SCALARS labels int 1");
        output.WriteLine("LOOKUP_TABLE default");
        for (int i = 0; i < labels.Length; i++) {
          output.WriteLine(labels[i]);
        }
      }
      output.Close();
    } // end writeVTK

  }
}
