using System;
using System.IO;
using System.Linq;
using Xunit;

namespace Checksum.Tests
{
    public class DoWorkTests : IDisposable
    {
        private readonly string folder = Directory.CreateTempSubdirectory("checksum").FullName;

        public void Dispose()
        {
            Directory.Delete(folder, true);
        }

        // Write a file of the given length whose bytes follow a simple pattern.
        private string MakeFile(string name, int length)
        {
            string path = Path.Combine(folder, name);
            File.WriteAllBytes(path, Enumerable.Range(0, length).Select(i => (byte)(i * 7 + 1)).ToArray());
            return path;
        }

        [Fact]
        public void MainAppendsTheSumOfEachTwentyByteBlock()
        {
            string[] paths = { MakeFile("a.bin", 45), MakeFile("b.bin", 30) };
            byte[] a = File.ReadAllBytes(paths[0]);
            byte[] b = File.ReadAllBytes(paths[1]);
            int[] sums =
            {
                BitConverter.ToInt32(a, 0) + BitConverter.ToInt32(a, 20) + BitConverter.ToInt32(a, 40),
                BitConverter.ToInt32(b, 0) + BitConverter.ToInt32(b, 20)
            };
            byte[][] before = { a, b };

            Assert.Equal(0, Program.Main(paths));

            for (int f = 0; f < paths.Length; f++)
            {
                byte[] after = File.ReadAllBytes(paths[f]);
                Assert.Equal(before[f].Length + 4, after.Length);
                Assert.Equal(before[f], after.Take(before[f].Length));
                Assert.Equal(sums[f], BitConverter.ToInt32(after, before[f].Length));
            }
        }

        [Fact]
        public void EncodeFileLeavesAnEncodedFileUnchanged()
        {
            string path = MakeFile("a.bin", 45);
            Assert.True(DoWork.EncodeFile(path));
            byte[] encoded = File.ReadAllBytes(path);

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

            Assert.Equal(-2, DoWork.CalculateSum(path, DoWork.GetFileSize(path)));
        }

        [Fact]
        public void MainFailsOnFilesThatCannotBeEncoded()
        {
            string missing = Path.Combine(folder, "missing.bin");
            string shortBlock = MakeFile("short.bin", 42);

            Assert.Equal(1, Program.Main(new[] { missing }));
            Assert.False(File.Exists(missing));
            Assert.Equal(1, Program.Main(new[] { shortBlock }));
            Assert.Equal(42, new FileInfo(shortBlock).Length);
        }
    }
}
