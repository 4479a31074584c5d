/*
 * Writes small text files through TestHelpers and checks the landmark, label and coronary tree
 * readers and the tree writer against the values they should produce.
 */
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Geometry;
using Xunit;

namespace Mesh.Tests
{
    public class FileTests
    {
        [Fact]
        public void CardiacLandmarksByName()
        {
            // The input is a comment line, an LMK line with count 2, then a name line and a
            // coordinate line for each landmark; the name with a space is looked up whole.
            string path = TestHelpers.write("a.lmk", "# landmarks\nLMK\t2\nApex\n1 2 3\nMitral valve\n4.5 -5 6\n");
            CardiacLMKFileReader reader = new CardiacLMKFileReader(path);

            TestHelpers.assertPoint(4.5, -5, 6, reader.getLandmark("Mitral valve"));
            TestHelpers.assertPoint(1, 2, 3, reader.getLandmark("Apex"));
            // A name not in the file gives null and does not throw.
            Assert.Null(reader.getLandmark("Base"));
        }

        [Fact]
        public void ReadLabels()
        {
            string path = TestHelpers.write("a.lbl", "# labels\n1\t2\n10 lung left\n20 lung right\n");
            // Each data line becomes one row, split at spaces, so "20 lung right" gives three
            // strings and the header lines give no rows.
            string[][] labels = LBLFile.readLabels(path);

            Assert.Equal(2, labels.Length);
            Assert.Equal(new string[] { "20", "lung", "right" }, labels[1]);
        }

        /// <summary>
        /// Builds one tab-separated line of x, y, z, r and two zeros; the invariant culture keeps
        /// the decimal point a dot whatever the machine's locale.
        /// </summary>
        static string sample(double x, double y, double z, double r)
        {
            return string.Join("\t", new double[] { x, y, z, r, 0, 0 }.Select(v => v.ToString(CultureInfo.InvariantCulture))) + "\n";
        }

        [Fact]
        public void CoroTreeReadConvertAndWrite()
        {
            // Four branches: the root with parent -1 and two samples, then three children of
            // branch 0 with one sample each; the "a comment" line must not become a point.
            string text = "line collection\n"
                + "newbranch -1 0 0 0\n" + sample(0, 0, 0, 1) + sample(10, 0, 0, 0.5)
                + "newbranch 0 0 0 1\n" + sample(10, 10, 0, 0.25) + "a comment\n"
                + "newbranch 0 0 0 2\n" + sample(20, 20, 0, 0.25)
                + "newbranch 0 0 0 3\n" + sample(20, 30, 0, 0.25);
            List<CoronarySegment> tree = CoroTreeFile.convertPFLHLineCollectionIntoCoroTree(TestHelpers.write("lines.txt", text));

            Assert.Equal(4, tree.Count);
            Assert.Equal("0", tree[1].parentName);
            Assert.Single(tree[1].pArray);
            // Diameters are twice the radii: 1 gives 2, and 0.5 gives 1.
            Assert.Equal(new double[] { 2, 1 }, tree[0].diameter);

            // Branch 0 has three children, so one new segment "0_1" is added: the count goes from
            // 4 to 5, and 2 and 3 move under 0_1 while 1 stays under 0.
            CoroTreeFile.convertIntoBinaryTree(tree);
            Assert.Equal(5, tree.Count);
            Assert.Equal("0_1", tree[4].segmentName);
            Assert.Equal(new string[] { "0", "0_1", "0_1" }, new string[] { tree[1].parentName, tree[2].parentName, tree[3].parentName });

            string path = TestHelpers.tempPath("tree.txt");
            CoroTreeFile.writeCoroTreeFile(path, tree);
            string[] lines = File.ReadAllLines(path);
            int start = System.Array.IndexOf(lines, "SEGMENT_TREE");
            // The six lines after the SEGMENT_TREE marker are compared word for word, and 0_1 is
            // listed with children 2 and 3.
            Assert.Equal(new string[] { "0 0 1 1 0_1", "1 2 2", "2 3 3", "3 4 4", "0_1 5 5 2 3", "CENTER_LINE 6 3 [cm]" }, new List<string>(lines).GetRange(start + 1, 6));
            Assert.Equal("1 0 0", lines[start + 8]);
            Assert.Equal("EFFECTIVE_RADIUS 6 1 ", lines[start + 13]);
            // Radii 1 and 0.5 come out as 0.1 and 0.05, a factor of ten that matches the [cm] unit
            // in the CENTER_LINE header.
            Assert.Equal("0.1", lines[start + 14]);
            Assert.Equal("0.05", lines[start + 19]);
        }

        [Fact]
        public void ConvertIntoBinaryTreeKeepsParentEndPoint()
        {
            // A has three children, B, C and D, so the conversion must add one segment between A
            // and two of them.
            List<CoronarySegment> tree = new List<CoronarySegment>();
            tree.Add(new CoronarySegment("A", "-", new DoublePoint3D[] { new DoublePoint3D(0, 0, 0), new DoublePoint3D(1, 0, 0) }, new double[] { 2, 2 }));
            tree.Add(new CoronarySegment("B", "A", new DoublePoint3D[] { new DoublePoint3D(1, 1, 0) }, new double[] { 1 }));
            tree.Add(new CoronarySegment("C", "A", new DoublePoint3D[] { new DoublePoint3D(2, 2, 0) }, new double[] { 1 }));
            tree.Add(new CoronarySegment("D", "A", new DoublePoint3D[] { new DoublePoint3D(2, 3, 0) }, new double[] { 1 }));
            CoroTreeFile.convertIntoBinaryTree(tree);

            TestHelpers.assertPoint(1, 0, 0, tree[0].pArray[1]);
            // The new segment starts at the mean of A's end (1,0,0) and the starts of C (2,2,0)
            // and D (2,3,0): x = (1+2+2)/3 and y = (0+2+3)/3, both 5/3.
            TestHelpers.assertPoint(5.0 / 3, 5.0 / 3, 0, tree[4].pArray[0]);
            Assert.Equal("A", tree[4].parentName);
        }
    }
}
