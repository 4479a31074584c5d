/*
 * Reads a landmark text file once, at construction, into a table of labelled 3D points, which
 * getLandmark then looks up by label.
 */
using System;
using Geometry;
using System.IO;
using System.Collections;
using System.Globalization;

namespace Mesh
{


/** 
 * Reader for cardiac landmark files
 */
   public class CardiacLMKFileReader { 
   
   ////////////////////
   ///    members   ///
   ////////////////////
   
   Hashtable landmarks;
   
   
   /*
   ////////////////////////
   ///  public methods  ///
   ////////////////////////
   */
   
   public CardiacLMKFileReader(string fileName) {
       // The table has to exist before readLMKFile adds entries to it.
       landmarks = new Hashtable();
      readLMKFile(fileName);
   }

   
   ///////////////////////
   ///  private methods //
   ///////////////////////
   
   private void readLMKFile(string fileName) {

      FileInfo infile = new FileInfo(fileName);
	   using TextReader reader = infile.OpenText();
	   
	   // skip comment lines
	   string lineString;
	   string[] parts;
	   while ( (lineString = reader.ReadLine()).StartsWith("#")) ;
	   
	   // read all entries
	   
	   // get header
      int nrEntries = System.Convert.ToInt32 (lineString.Split('\t')[1]);
      
      // After the lines starting with "#", the first line is tab-separated and holds the entry
      // count in its second field. Each entry then takes two lines: a label line, then a position
      // line.
      for (int i=0; i<nrEntries; i++) {
         // get label
         string name = reader.ReadLine();
         
         // get position
         lineString = reader.ReadLine();
         parts = lineString.Split(' ');
         // The position line is split on single spaces into x, y and z. Parsing uses the invariant
         // culture, so a dot is the decimal separator, as in "1.5 -2 0.25".
         DoublePoint3D relPos = new DoublePoint3D (Double.Parse(parts[0], CultureInfo.InvariantCulture), Double.Parse(parts[1], CultureInfo.InvariantCulture), Double.Parse(parts[2], CultureInfo.InvariantCulture));
         
         // Hashtable.Add throws on a repeated key, so each label may appear only once in the file.
         landmarks.Add (name, relPos);
      }      
	   
   }
   
   //////////////////////////
   //  selector methods
   public  DoublePoint3D getLandmark (String identifier) {
   
      // The lookup needs the exact label string as it was read from the file.
      return (DoublePoint3D) landmarks[identifier];
   }


}
}
