/*
 * Converts branch-by-branch centerline text into a list of CoronarySegment, writes such a list as
 * a tree file, and reshapes branches that have more than two children by inserting intermediate
 * branches. Segments refer to their parent by name only, so each method finds children by scanning
 * the whole list for a matching parentName. The writer lays the samples of all segments end to end
 * in list order. Each segment line gives first and last indices into that shared sequence, and the
 * point and radius sections repeat the same order. Running convertIntoBinaryTree before
 * writeCoroTreeFile makes the written child lists show the inserted branches.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Geometry;
using MathUtil;
using System.Globalization;


namespace Mesh
{
   public class CoroTreeFile { 
   
   
   public static List<CoronarySegment> convertPFLHLineCollectionIntoCoroTree(string pflhLineCollectionFileName) {
       
       List<CoronarySegment> corSegments = new List<CoronarySegment>();
       
      FileInfo infile = new FileInfo (pflhLineCollectionFileName);
	   using TextReader reader = infile.OpenText();

     string lineString;
     // Everything before the first line containing "newbranch" is skipped. If no such line exists,
     // lineString ends null, the outer loop never runs and an empty list is returned.
     while ((lineString = reader.ReadLine()) != null) {
        if (lineString.Contains("newbranch")) {
           break;
        }
     }


     while (lineString != null) {
         // new branch info
         string[] parts = lineString.Split(' ');
         // A header line needs at least five space-separated fields. Field 1 becomes the parent
         // number and field 4 the segment number, so "newbranch 3 x y 7" gives 3 and 7.
         int root = Convert.ToInt32(parts[1]);
         int segmentNr = Convert.ToInt32(parts[4]);

         List<double> diameters = new List<double>();
         List<DoublePoint3D> pList = new List<DoublePoint3D>();
         // Reads sample lines until the next header or the end of the file. The header that stops
         // this loop stays in lineString, so the outer loop handles it without another ReadLine.
         while ((lineString = reader.ReadLine()) != null && !lineString.Contains("newbranch")) {
            // standard sample data
            parts = lineString.Split('\t');
            // Only tab-separated lines with exactly six fields count as samples. Columns 0 to 2
            // are x, y and z, column 3 is the radius, and the last two columns are not used. Other
            // lines are skipped, so a branch can end up with empty arrays.
            if (parts.Length == 6) {
            
                DoublePoint3D p = new DoublePoint3D();
                p.x = Double.Parse(parts[0], CultureInfo.InvariantCulture);
                p.y = Double.Parse(parts[1], CultureInfo.InvariantCulture);
                p.z = Double.Parse(parts[2], CultureInfo.InvariantCulture);
                pList.Add(p);
                // the file holds the radius, convert it into a diameter
                double d = Double.Parse(parts[3], CultureInfo.InvariantCulture) * 2;
                diameters.Add(d);
                
             }// else weird string
         }
         
        // Numbers become names as strings, for example root 3 and segmentNr 7 give segment "7"
        // with parent "3".
        CoronarySegment seg = new CoronarySegment(segmentNr + "", root + "", pList.ToArray(), diameters.ToArray());
        corSegments.Add(seg);
        // lineString is either null or a "newbranch" string
     }
     return corSegments;
   }
   
   
   public static void writeCoroTreeFile(String fileName, List<CoronarySegment> corSegments) {
   
       FileInfo file = new FileInfo(fileName);
       // FileInfo.OpenWrite does not truncate an existing file. Deleting it first ensures no bytes
       // from an older, longer file remain after the new end.
       if (file.Exists) {
          file.Delete();
       }
	   FileStream fos = file.OpenWrite();
	   StreamWriter outStream = new StreamWriter(fos);

	   outStream.WriteLine("#");
	   outStream.WriteLine("#    Left tree  /-M4                        Right tree       /---AM2");
	   outStream.WriteLine("#              /-M3 /-M21                                   /");
       outStream.WriteLine("#             /----/-M2-                              AcuteMarginal");
       outStream.WriteLine("#            /-\\-M1--    /---D12--  /---D22               /");
       outStream.WriteLine("#  --Ramus--/   \\       /---D11--  /---D21               /   /--RVM2-  /");
       outStream.WriteLine("#          LCX  M11    D1         D2             Conus  /   RVM1      PDA /");
       outStream.WriteLine("#         /           /          /  D3 D4           /  /   /         / PDA2");
	   outStream.WriteLine("#   ----LAD--\\-----\\-/-------\\--/---/-/-   --RCA-\\-/--/---/----\\----/--/-");
	   outStream.WriteLine("#             \\     \\         \\                   \\             \\ ");
       outStream.WriteLine("#           Septal1 Septal2    Septal3         SANodeBranch      AV");
	   outStream.WriteLine("#               \\    \\        \\                   \\             \\ ");
	   outStream.WriteLine("#");
       outStream.WriteLine("#   LAD - left anterior descending         \t RCA - right coronary artery");
       outStream.WriteLine("#     Septal1,2,3 - septal branches          SANodeBranch - sinoatrial n branch");
       outStream.WriteLine("#     D1,D2 - diagonal branches              Conus - conus branch");
       outStream.WriteLine("#       D11,D12,D21,D22 - sub-branches       AcuteMarginal - acute marg. branch");
       outStream.WriteLine("#                         of diagonals       RVM1 - right ventricular marginal");
       outStream.WriteLine("#     LCX - left circumflex artery           RVM2 - sub branch");
       outStream.WriteLine("#       Ramus - intermediate branch          AV   - AV node branch");
       outStream.WriteLine("#       M1,M2,M3,M4 marginal branches        PDA,PDA2 - posterior desc. artery");
       outStream.WriteLine("#");
       outStream.WriteLine("# (c) Zentevik 2011-2014, indices are zero based");
       outStream.WriteLine("# see http://www.radiologyassistant.nl/en/48275120e2ed5");
       outStream.WriteLine("# branch start_node end_node root root_branch_node dicom_file");
       outStream.WriteLine("#");


       outStream.WriteLine("SEGMENT_TREE");
       
       // Samples get global indices in list order. For example, segments with 4 and 3 samples span
       // 0 to 3 and 4 to 6, giving a total of 7.
       int nrSamples = 0;
       
       // conversion into CoroTree
       for (int i=0; i < corSegments.Count; i++) {
          CoronarySegment seg = corSegments[i];
          // Writes the name and the first and last global sample index. With nrSamples at 4 and a
          // 3-sample segment, the line starts "name 4 6". A segment with no samples gets last =
          // first - 1.
          outStream.Write(seg.segmentName  + " " + nrSamples + " " + (nrSamples + seg.pArray.Length - 1));
          // Children are found by scanning for segments whose parentName equals this name, and are
          // listed in list order. The i != j test keeps a segment from listing itself.
          for (int j=0; j<corSegments.Count; j++) {
             if (i != j && corSegments[j].parentName.CompareTo(seg.segmentName) == 0) {
                outStream.Write(" " + corSegments[j].segmentName);
             }
          }
          outStream.WriteLine();
          // nrSamples must end as the total, because the CENTER_LINE and EFFECTIVE_RADIUS headers
          // print it as their row count.
          nrSamples += seg.pArray.Length;
       }
       
       // next writing the centerline
       outStream.WriteLine("CENTER_LINE " + nrSamples + " 3 [cm]");
       // Points are written in the same segment order as the index ranges above, so row k belongs
       // to global sample index k.
       for (int i=0; i < corSegments.Count; i++) {
          CoronarySegment seg = corSegments[i];
          for (int j=0; j < seg.pArray.Length; j++) {
             // Each coordinate is divided by ten and printed with the invariant culture, so the
             // separator is always a dot. For example, x = 12.5 is written as 1.25.
             outStream.WriteLine((seg.pArray[j].x/10.0).ToString(CultureInfo.InvariantCulture)  +  " " +  (seg.pArray[j].y/10.0).ToString(CultureInfo.InvariantCulture) + " " + (seg.pArray[j].z/10.0).ToString(CultureInfo.InvariantCulture));
          }
       }
       
       // next writing the effective radii
       outStream.WriteLine("EFFECTIVE_RADIUS " + nrSamples + " 1 ");
       
       for (int i=0; i < corSegments.Count; i++) {
          CoronarySegment seg = corSegments[i];
          for (int j=0; j < seg.pArray.Length; j++) {
             // according to profile the diameters are already computed for the diameter
             double radius = seg.diameter[j]/2.0;
             // The radius is half the stored diameter, then divided by ten like the coordinates: a
             // diameter of 3.0 gives 1.5 and writes 0.15. The reader above doubled the file
             // radius, so the radius read in is the radius written before scaling.
             outStream.WriteLine((radius/10).ToString(CultureInfo.InvariantCulture));
          }
       }
       // Close flushes the StreamWriter and closes the underlying FileStream; without it, buffered
       // lines could be lost.
       outStream.Close();

   }
   
   /** 
    * If a branch has more than 2 children, modify the structure
    * 
    */
   public static void convertIntoBinaryTree(List<CoronarySegment> coroTree) {
       
      // coroTree.Count is read again on every pass, so inserted branches appended at the end are
      // visited too, and any that receive more than two children are split again. For example,
      // with four children under X, X keeps the first child and X_1. X_1 keeps the second child
      // and X_1_1, which takes the last two.
      for (int i=0; i<coroTree.Count; i++) {
          List<int> childIndices = new List<int>();
          CoronarySegment seg = coroTree[i];
          for (int j=0; j<coroTree.Count; j++) {
             if (i != j && coroTree[j].parentName.CompareTo(seg.segmentName) == 0) {
                childIndices.Add(j);
             }
          }
          
          // if there are more than two children...
          if (childIndices.Count > 2) {
          
             // ...modify the children

             // create tmp branch
             string tmpName = seg.segmentName + "_1";
             
             // center point of the children plus original end pos
             DoublePoint3D center = new DoublePoint3D(seg.pArray[seg.pArray.Length - 1]);
             // Starting at j = 1 leaves the first child on the original parent. The center
             // averages the parent's last sample with the first samples of the moved children, so
             // three children give (end + start1 + start2) / 3.
             for (int j=1; j<childIndices.Count; j++) {
                center.Add(coroTree[childIndices[j]].pArray[0]);
             }
             // center is a copy, so the parent's last sample keeps its position.
             center.Scale(1.0/childIndices.Count);
   
             DoublePoint3D[] tmpPArray = {center};
             // The inserted branch is one sample at that center, carries the parent's last
             // diameter, and hangs under the original parent.
             double[] tmpDiameters = {seg.diameter[seg.diameter.Length - 1]};
             CoronarySegment tmpSeg = new CoronarySegment(tmpName, seg.segmentName, tmpPArray, tmpDiameters);
             coroTree.Add(tmpSeg);

             // modify children
             for (int j=1; j < childIndices.Count; j++) {
                 // Moves these children to the inserted branch, leaving the original parent with
                 // its first child and the inserted branch.
                 CoronarySegment node = coroTree[childIndices[j]];
                 node.parentName = tmpName;
             }
         }
      }

   }
   
   
}
}
