/*
 * Lets the user pick a binary input file and an output file through dialogs, then decodes the
 * input as fixed 15-byte records into a tab-separated text table. Each record holds three gyro and
 * three accelerometer values as big-endian signed 16-bit numbers, scaled by the static helpers,
 * followed by a 3-byte position field. A header row is written first, then one text line per
 * record.
 */
using System;
using System.IO;
using System.Text;
using System.Windows.Forms;


namespace FileDecoder
{
    class Program
    {
        /// <summary>
        /// OpenFileDialog and MessageBox need a single-threaded apartment, so Main is marked STA.
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            //create a file dialog to choose the input file
            using (OpenFileDialog fileDialog = new OpenFileDialog())
            {
                //create windows form message boxes to use as gui instructions
                MessageBox.Show("Select input file");
                DialogResult result = fileDialog.ShowDialog();
                if (result != DialogResult.OK)
                    return;

                Stream fileStream = new FileStream(fileDialog.FileName,
                                        FileMode.Open,
                                        FileAccess.Read, 
                                        FileShare.Read);

                MessageBox.Show("Select output file");
                // The same dialog is reused for the output, and turning this off lets the user
                // type a name for a file that does not exist yet.
                fileDialog.CheckFileExists = false;
                result = fileDialog.ShowDialog();
                if (result != DialogResult.OK)
                    return;
                StreamWriter decodedFile = new StreamWriter(fileDialog.FileName, false);

                //stringbuilder built to store the sensor string data in the output file
                StringBuilder stringBuild = new StringBuilder();
                char tab = '\t';
                stringBuild.Append("X Gyro(deg/s) \t Y Gyro \t Z Gyro \t X Accel(mg) \t Y Accel \t Z Accel \t MTSposition");

                decodedFile.WriteLine(stringBuild.ToString());
                
                stringBuild.Clear();

                BinaryReader fileBin = new BinaryReader(fileStream);

                double[] sensordata = new double[6];
                // A record is 6 × 2 + 3 = 15 bytes, so a 47-byte file yields 3 records and its
                // last 2 bytes are never read.
                for (int i = 0; (i < (fileStream.Length / 15)); i++)
                {
                    for(int j = 0; j < 3; j++)
                    {
                        byte[] byteBuff_gyro = fileBin.ReadBytes(2);
                        // The file stores the high byte first, and reversing the pair lets
                        // BitConverter read it correctly on a little-endian machine.
                        Array.Reverse(byteBuff_gyro);
                        short shortBuff_gyro = BitConverter.ToInt16(byteBuff_gyro, 0);
                        // For example, bytes 0x01 0x00 become 256, and 256 × 0.005 gives 1.28.
                        sensordata[j] = gyroScale(shortBuff_gyro);
                        stringBuild.Append(sensordata[j].ToString());
                        stringBuild.Append(tab);
                        
                    }

                    for(int j = 3; j < 6; j++)
                    {
                        byte[] byteBuff_accel = fileBin.ReadBytes(2);
                        Array.Reverse(byteBuff_accel);
                        short shortBuff_accel = BitConverter.ToInt16(byteBuff_accel, 0);
                        sensordata[j] = accelScale(shortBuff_accel);
                        stringBuild.Append(sensordata[j].ToString());
                        stringBuild.Append(tab);
                    }

                    byte[] byteBuff_MTSpos = fileBin.ReadBytes(3);
                    
                    // The top bit of the first byte is masked off, leaving a 23-bit value that is
                    // then doubled, so bytes 00 01 00 give 512 and then 0.256.
                    int intBuff_MTSpos = ((byteBuff_MTSpos[0] << 16 & 0x7f0000 | byteBuff_MTSpos[1] << 8 & 0xff00 | byteBuff_MTSpos[2] & 0xff) * 2);
                    double doubleBuff_MTSpos = 0.0005 * intBuff_MTSpos;
                    stringBuild.Append(doubleBuff_MTSpos.ToString());
                    stringBuild.Append(tab);
                    
                    // Each line ends with a tab after the position value.
                    decodedFile.WriteLine(stringBuild);
                    stringBuild.Clear();
                    
                }

                decodedFile.Close();
                fileBin.Close();
            }
        }

        
        //scale function for the accelerometer values
        public static double accelScale(short sensorData)
        {
            // For example, a raw value of -4 becomes -1.0.
            return sensorData * 0.25;
        }

        //scale function for the gyro delta velocity values
        public static double deltaVelocityScale(short sensorData)
        {
            return sensorData * 2.5;
        }

        //scale function for the gyro values
        public static double gyroScale(short sensorData)
        {
            return sensorData * .005;
        }
    }
}
