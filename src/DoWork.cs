using System;
using System.IO;
//This program reads a file in 20 byte steps and writes the checksum value in the last four bytes of the file.
namespace Checksum
{
    public static class DoWork
    {

        // Calculate the sum of a file
        public static int CalculateSum(string filepath, int size)
        {
            Int32 value = 0;
            Int32 sum = 0;
            using (BinaryReader reader = new BinaryReader(File.Open(filepath, FileMode.Open)))
            {
                //Check all the blocks until final position.
                for (int i = 0; i + 4 <= size; i = i + 20)
                {
                    // Offsets run 0, 20, 40 and on while four bytes remain below size, so a 45-byte
                    // file sums the Int32 values at 0, 20 and 40, and a 42-byte file those at 0 and 20.
                    reader.BaseStream.Seek(i, SeekOrigin.Begin);
                    // ReadInt32 reads four bytes little-endian and throws EndOfStreamException if
                    // fewer than four bytes remain past the offset.
                    value = reader.ReadInt32();
                    // Addition is unchecked by default, so the sum wraps on overflow instead of
                    // throwing.
                    sum += value;
                }
                reader.Close();
            }

            return sum;
        }

        // Get the file size.
        public static int GetFileSize(string filepath)
        {
            FileInfo fileInfo = new FileInfo(filepath);
            // Convert.ToInt32 throws OverflowException for files longer than Int32.MaxValue bytes.
            int size = Convert.ToInt32(fileInfo.Length);
            return size;
        }

        public static int GetCurrentSum(string filepath)
        {
            Int32 currentSum = 0;
            using (BinaryReader reader = new BinaryReader(File.Open(filepath, FileMode.Open)))
            {
                    reader.BaseStream.Seek(-4, SeekOrigin.End);
                    currentSum = reader.ReadInt32();
                    reader.Close();
            }
            return currentSum;
        }
        //Return true if current checksum is the same as the calculated.
        public static bool CheckSumExist(string filepath)
        {
            if(GetFileSize(filepath) >= 4 && GetCurrentSum(filepath) == CalculateSum(filepath, GetFileSize(filepath) - 4))
            return true;
            else
            return false;
        }


        //It places the calculated sum into the file.
        public static bool EncodeFile(string filepath)
        {

            try
            {
                //If the checksum value already exists, it replaces the value.
                if (CheckSumExist(filepath))
                {
                    int sum = CalculateSum(filepath, GetFileSize(filepath) - 4);
                    Stream stream = new FileStream(filepath, FileMode.Open);
                    BinaryWriter writer = new BinaryWriter(stream);
                    // Overwrites the last four bytes in place, so the file length stays the same.
                    writer.BaseStream.Seek(-4 , SeekOrigin.End );
                    writer.Write(sum);

                    writer.Close();
                    return true;
                }
                else
                {
                    //Write the last four bytes.
                    int sum = CalculateSum(filepath, GetFileSize(filepath));
                    // Append mode adds four bytes after the ones that the sum covers.
                    Stream stream = new FileStream(filepath, FileMode.Append);
                    BinaryWriter writer = new BinaryWriter(stream);
                    writer.BaseStream.Seek(0, SeekOrigin.End);
                    writer.Write(sum);
                    writer.Close();
                    return true;
                }
            }
            catch //Files could be open.
            {
                // Any exception, including the ones from reading or sizing the file, is reported
                // as false.
                return false;
            }

     }
}
}
