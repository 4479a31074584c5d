using System;
using System.IO;


namespace Mesh
{
   /**
    * This class provides a method for reading label files
    */
   public class LBLFile
   {

      /**
       * Reads data from a label file.
       * @param fileName name or file path of the label file
       * @return an array of string arrays
       */
      public static string[][] readLabels(string fileName)
      {
         FileInfo infile = new FileInfo(fileName);
         using TextReader reader = infile.OpenText();
		
         string lineString;
         // read all other lines
         string[][] retVal=null;
         while ((lineString = reader.ReadLine()) != null && lineString.StartsWith("#")) ;

         int nrEntries = -1;
         {
		      string[] splitLines = lineString.Split('\t');
		      // The first header field is parsed only as a format check; an invalid number throws.
		      Int32.Parse(splitLines[0]);
		      nrEntries = Int32.Parse(splitLines[1]);
		      retVal = new string[nrEntries][];
	      }

         for (int i=0; i<nrEntries; i++) {
				lineString = reader.ReadLine(); // line id
				
			// Each entry line is stored as its space-separated fields.
			string[] lineParts = lineString.Split(' ');
			int len = lineParts.Length;
			retVal[i] = new string[len];
			for (int j=0; j < len; j++) {
				retVal[i][j] = lineParts[j];
			}
          }

          return retVal;
       }
   }
}
