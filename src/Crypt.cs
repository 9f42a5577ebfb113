/*
 * Declares two constant file paths and an empty constructor.
 */
namespace status10
{
    class Crypt
    {
        const string CSVFile = @"C:\download\data.csv";
        const string BINFile = @"C:\download\daba.bin";

        public Crypt()
        {
        }
    }
}
