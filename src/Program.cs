using System;
//The program's start: it writes the checksum into each file named on the command line.
namespace Checksum
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length == 0)
            {
                Console.WriteLine("Usage: Checksum FILE...");
                return 1;
            }

            int result = 0;
            foreach (string path in args)
            {
                if (DoWork.EncodeFile(path))
                {
                    Console.WriteLine(path + ": checksum written");
                }
                else
                {
                    Console.WriteLine(path + ": could not be encoded");
                    result = 1;
                }
            }
            return result;
        }
    }
}
