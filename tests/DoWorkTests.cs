/*
 * Tests run the checksum encoder on real files, both through Program.Main and by calling DoWork
 * directly. Each test writes files into its own temporary folder, keeps their original bytes,
 * encodes them, and then checks the result against the original bytes followed by a four-byte sum.
 * Other tests cover encoding a file twice, CheckSumExist, a sum that overflows, and a file that
 * does not exist.
 */
using System;
using System.IO;
using System.Linq;
using Xunit;

namespace Checksum.Tests
{
    public class DoWorkTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so every test gets a fresh folder.
        /// </summary>
        private readonly string folder = Directory.CreateTempSubdirectory("checksum").FullName;

        public void Dispose()
        {
            // The recursive delete also removes the files each test wrote.
            Directory.Delete(folder, true);
        }

        // Write a file of the given length whose bytes follow a simple pattern.
        private string MakeFile(string name, int length)
        {
            string path = Path.Combine(folder, name);
            // Byte i is i*7+1 truncated to a byte, so byte 0 is 1, byte 1 is 8 and byte 40 is 25
            // (281 minus 256), which gives each block a different integer.
            File.WriteAllBytes(path, Enumerable.Range(0, length).Select(i => (byte)(i * 7 + 1)).ToArray());
            return path;
        }

        [Fact]
        public void MainAppendsTheSumOfEachTwentyByteBlock()
        {
            // These lengths cover three cases: three full blocks (45), a two-byte tail at 40 (42),
            // and no full block at all (2).
            string[] paths = { MakeFile("a.bin", 45), MakeFile("b.bin", 30), MakeFile("c.bin", 42), MakeFile("d.bin", 2) };
            byte[][] before = paths.Select(File.ReadAllBytes).ToArray();
            byte[] a = before[0];
            byte[] b = before[1];
            byte[] c = before[2];
            // A block with fewer than four bytes, as at 40 in c and at 0 in d, is left out of the sum.
            int[] sums =
            {
                BitConverter.ToInt32(a, 0) + BitConverter.ToInt32(a, 20) + BitConverter.ToInt32(a, 40),
                BitConverter.ToInt32(b, 0) + BitConverter.ToInt32(b, 20),
                BitConverter.ToInt32(c, 0) + BitConverter.ToInt32(c, 20),
                0
            };

            Assert.Equal(0, Program.Main(paths));

            for (int f = 0; f < paths.Length; f++)
            {
                byte[] after = File.ReadAllBytes(paths[f]);
                Assert.Equal(before[f].Length + 4, after.Length);
                Assert.Equal(before[f], after.Take(before[f].Length));
                // The sum must be written straight after the unchanged original bytes.
                Assert.Equal(sums[f], BitConverter.ToInt32(after, before[f].Length));
            }
        }

        // At 40 bytes the appended sum starts a block of its own, which the sum must leave out.
        [Theory]
        [InlineData(45)]
        [InlineData(40)]
        public void EncodeFileLeavesAnEncodedFileUnchanged(int length)
        {
            string path = MakeFile("a.bin", length);
            Assert.True(DoWork.EncodeFile(path));
            byte[] encoded = File.ReadAllBytes(path);

            // The second call must still report success.
            Assert.True(DoWork.EncodeFile(path));

            Assert.Equal(encoded, File.ReadAllBytes(path));
        }

        [Fact]
        public void CheckSumExistIsTrueOnlyAfterEncoding()
        {
            string path = MakeFile("a.bin", 30);
            Assert.False(DoWork.CheckSumExist(path));

            DoWork.EncodeFile(path);

            Assert.True(DoWork.CheckSumExist(path));
        }

        [Fact]
        public void CalculateSumWrapsOnOverflow()
        {
            string path = Path.Combine(folder, "max.bin");
            byte[] data = new byte[24];
            BitConverter.GetBytes(int.MaxValue).CopyTo(data, 0);
            BitConverter.GetBytes(int.MaxValue).CopyTo(data, 20);
            File.WriteAllBytes(path, data);

            // Adding int.MaxValue to itself gives 2^32-2, which wraps to -2 as a 32-bit signed
            // integer.
            Assert.Equal(-2, DoWork.CalculateSum(path, DoWork.GetFileSize(path)));
        }

        [Fact]
        public void MainFailsOnFilesThatCannotBeEncoded()
        {
            string missing = Path.Combine(folder, "missing.bin");

            Assert.Equal(1, Program.Main(new[] { missing }));
            // A failed encode must not create the file.
            Assert.False(File.Exists(missing));
        }
    }
}
