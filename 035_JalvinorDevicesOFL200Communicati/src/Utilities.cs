/*
 * Implements the device's serial packet protocol and turns flash reads into trace objects. A
 * packet is SOH, a length byte equal to payload bytes / 2 + 3, a type character, the payload, and
 * an XOR checksum over length, type and payload. SendFlashReadCommand requests a region with a 'D'
 * packet. ReadRawFlashData then gathers the reply packets and acknowledges them with 'Y'.
 * RawDataToTraceParams decodes a gathered trace at fixed byte offsets. All multi-byte values are
 * big-endian.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO.Ports;
using System.Threading;
using Jalvinor.CF.OTDR.Logic;
using Jalvinor.CF;
using Jalvinor.CF.TestData;

namespace Jalvinor.Devices.OFL200.Communications
{
    /// <summary>
    /// Thrown by OFL200 when reading or parsing a trace fails, with the original error kept as the
    /// inner exception.
    /// </summary>
    public class UnableToFormatException : Exception
    {
        public UnableToFormatException() : 
            base() 
        { }
        public UnableToFormatException(string message) :
            base(message)
        { }
        public UnableToFormatException(string message, Exception inner) :
            base(message, inner)
        { }
    }

    public static class Utilities
    {
        /// <summary>
        /// The payload is four words, 32, size, page and offset, which makes 8 bytes and a length
        /// byte of 7. The device must answer 'Y' with its first word decoding to 32, otherwise a
        /// plain Exception is thrown. The data itself arrives in later packets.
        /// </summary>
        static public void SendFlashReadCommand(SerialPort oPort, short nSize, short nPage, short nOffset)
        {
            List<byte> lstBytes = new List<byte>();
            byte[] ArryPageSize = GetBytesShort(32);
            byte[] ArrySize = GetBytesShort(nSize);
            byte[] ArryPage = GetBytesShort(nPage);
            byte[] ArryOffset = GetBytesShort(nOffset);

            lstBytes.AddRange(ArryPageSize);
            lstBytes.AddRange(ArrySize);
            lstBytes.AddRange(ArryPage);
            lstBytes.AddRange(ArryOffset);

            SendPacket(oPort, 'D', lstBytes.ToArray());
            byte[] ArryData;

            char cResp =  ReceivePacket(oPort, out ArryData);

            if (cResp != 'Y')
                throw new Exception();

            short nsPageStuff = GetFromBytesShort(ArryData,0);

            if (nsPageStuff != 32)
                throw new Exception();
        }

        /// <summary>
        /// Bytes before SOH are skipped one at a time. Each ReadByte waits at most ReadTimeout, so
        /// a silent line ends in TimeoutException.
        /// </summary>
        static public char ReceivePacket(SerialPort oPort, out byte[] arryData)
        {
            //Look for SOH
            do
            {

            } while (oPort.ReadByte() != Constants.PROT_SOH);

            int nLength = oPort.ReadByte();
            int nPacketType = oPort.ReadByte();

            //If there is no payload return nothing
            if (nLength > 3)
            {
                // The length byte counts 16-bit words plus 3, so length 7 means 8 payload bytes
                // and length 3 or less means none.
                arryData = new byte[(nLength - 3) * 2];

                DateTime dtTime = DateTime.Now;
                // Waits until the whole payload is buffered before a single Read, because one Read
                // can return fewer bytes than asked. It polls every 5 ms against a deadline taken
                // before the loop.
                while (oPort.BytesToRead < arryData.Length)
                {
                    Thread.Sleep(5);

                    if (oPort.ReadTimeout != SerialPort.InfiniteTimeout && (DateTime.Now - dtTime).TotalMilliseconds > oPort.ReadTimeout)
                        throw new TimeoutException("Receive Packet failed: Operation timed out.");
                }
                oPort.Read(arryData, 0, arryData.Length);
            }
            else
            {
                arryData = new byte[0];
                oPort.Read(arryData, 0, arryData.Length);
            }
            // The checksum byte follows the payload directly. A mismatch throws a plain Exception
            // after the packet has already been consumed.
            int nChecksum = oPort.ReadByte();


            //Checksum
            if (nChecksum != ChecksumData(arryData, nLength, nPacketType))
                throw new Exception();

            return (char)nPacketType;

        }

        /// <summary>
        /// The array is the payload plus 4 bytes for SOH, length, type and checksum. Convert.ToByte
        /// throws OverflowException for payloads of 506 bytes or more, where the length value
        /// passes 255.
        /// </summary>
        static public void SendPacket(SerialPort oPort, char PacketType, byte[] arryData)
        {
            byte[] arryPacketData = new byte[arryData.Length + 4];
            arryPacketData[0] = (byte)Constants.PROT_SOH;
            arryPacketData[1] = Convert.ToByte((arryData.Length / 2) + 3);
            arryPacketData[2] = Convert.ToByte(PacketType);

            //Stuff both data and CRC bytes
            CheckSumStuffData(1, ref arryPacketData, arryData);
            oPort.Write(arryPacketData, 0, arryPacketData.Length);        
        }

        /// <summary>
        /// Writes the low 16 bits high byte first, so -1 becomes 0xFF 0xFF.
        /// </summary>
        static public byte[] GetBytesShort(short num)
        {
            byte[] arrydata = new byte[2];
            arrydata[0] = Convert.ToByte((0xFF00 & num) >> 8);
            arrydata[1] = Convert.ToByte(0xFF & num);
            return arrydata;
        }

        /// <summary>
        /// Decodes sign and magnitude: the top bit is the sign and the other 15 bits the size. So
        /// 0x01 0x2C gives 300 and 0x80 0x05 gives -5.
        /// </summary>
        static public short GetFromBytesShort(byte[] data, int nStartOffset)
        {
            short value = 0;
            value = Convert.ToInt16((data[nStartOffset] & 0x7F) << 8);
            value += Convert.ToInt16(data[nStartOffset + 1]);
            if ((data[nStartOffset] & 0x80) > 0)
                value = (short)(-value);

            return value;

        }

        static public ushort GetFromBytesUShort(byte[] data, int nStartOffset)
        {
            ushort value = 0;
            value = Convert.ToUInt16(data[nStartOffset] << 8);
            value += Convert.ToUInt16(data[nStartOffset + 1]);
            return value;
        }

        static public byte[] GetBytesInt(int num)
        {
            byte[] arryData = new byte[4];
            arryData[0] = Convert.ToByte((0xFF000000 & num) >> 24);
            arryData[1] = Convert.ToByte((0x00FF0000 & num) >> 16);
            arryData[2] = Convert.ToByte((0x0000FF00 & num) >> 8);
            arryData[3] = Convert.ToByte(0x000000FF & num);
            return arryData;

        }

        /// <summary>
        /// Joins two unsigned words, so 0x00 0x01 0x00 0x02 gives 65538. A high word of 0x8000 or
        /// more makes the int negative, but the cast to uint keeps the same bit pattern.
        /// </summary>
        static public uint GetUIntFromBytes(byte[] data, int nStartOffset)
        {
            int value = 0;
            value = GetFromBytesUShort(data, nStartOffset) << 16;
            value += GetFromBytesUShort(data, nStartOffset + 2);
            return (uint)value;
        }

        /// <summary>
        /// The bytes at nIndex and nIndex+1 seed the XOR, the payload is copied from nIndex+2, and
        /// the checksum lands on the next byte. With nIndex 1 these are the length and type, the
        /// payload starts at index 3 and the checksum sits at the last index.
        /// </summary>
        static public void CheckSumStuffData(int nIndex, ref byte[] arryPacket, byte[] arryData)
        {

            byte bChecksum = arryPacket[nIndex++];
            bChecksum ^= arryPacket[nIndex++];

            //Calculate checksum while stuffing data
            foreach (byte b in arryData)
            {
                bChecksum ^= b;
                arryPacket[nIndex++] = b;
            }

            arryPacket[nIndex] = bChecksum;
        }

        /// <summary>
        /// Recomputes the sender's XOR. An empty 'Y' packet has length 3 and type 0x59, giving
        /// 0x5A.
        /// </summary>
        static public int ChecksumData(byte[] arryData, int nPacketLength, int nPacketType)
        {

            //Calculate Checksum
            byte bChecksum = Convert.ToByte(nPacketLength);
            bChecksum ^= Convert.ToByte(nPacketType);
            foreach (byte b in arryData)
            {
                bChecksum ^= b;
            }
            return bChecksum;
        }

        static public string ReadFileName(SerialPort oPort, short nsFatFileLocation)
        {
            //Tell the device where we want to read (which file)
            SendFlashReadCommand(oPort,
                                            Constants.FNAMELENGTH,
                                            nsFatFileLocation,
                                            0);

            //read file name
            byte[] arryPageData = ReadRawFlashData(oPort);

            string sFileName = Encoding.BigEndianUnicode.GetString(arryPageData, 0, arryPageData.Length);
            // Drops the last decoded character; an empty reply makes Remove throw
            // ArgumentOutOfRangeException.
            return sFileName.Remove(sFileName.Length-1,1);
        }

        /// <summary>
        /// Each 'D' packet is acknowledged with 'Y' before the next receive, and a closing 'B' gets
        /// one last 'Y'. Any other type ends the loop unacknowledged, with its payload already
        /// appended. No acknowledgement is sent before the first receive.
        /// </summary>
        static public byte[] ReadRawFlashData(SerialPort oPort)
        {
            byte[] arryData;
            char? oResp = null;
            List<byte> oBuf = new List<byte>();

            //Read file either 264 or less, until we received B, for end of file
            do
            {
                if (oResp == 'D' && oResp != null)
                {
                    SendPacket(oPort, 'Y', new byte[0]);
                }

                oResp = ReceivePacket(oPort, out arryData);
                oBuf.AddRange(arryData);

            } while (oResp == 'D' && oResp != null);

            //Acknowledge end of file transfer with Y
            if (oResp == 'B' && oResp != null)
            {
                SendPacket(oPort, 'Y', new byte[0]);
            }

            return oBuf.ToArray();
        }

        /// <summary>
        /// Header words start at byte 264, text fields at 314 and samples at 528, two bytes each.
        /// The array must hold at least 528 + 2 × sample count bytes, or indexing throws and
        /// GetFile reports UnableToFormatException.
        /// </summary>
        static public CTrace RawDataToTraceParams(byte[] arryRawData)
        {
            int iOffset;

            CTrace oResults = new CTrace();

            // Values that are always the same...
            oResults.FiberType = FiberTypes.Singlemode;

            //Actual Avg Count (2 bytes, uint)
            iOffset = 262;
            // The two bytes at 262 are skipped, so reading starts at 264.
            iOffset += 2;

            //4 bytes -- forced average count	        
            oResults.NumberOfAverages = (int)GetUIntFromBytes(arryRawData, iOffset);

            iOffset += 4;

            //2 bytes -- autonotch fibre length (in km) * 1000
            short nsAutonotchFibreLenthKM = GetFromBytesShort(arryRawData, iOffset);
            iOffset += 2;

            //1000x so *1000 to get to meters
            oResults.DistanceUnits = DistanceUnitTypes.Meters;
            oResults.PWSections.Clear();
            oResults.PWSections.Add(new Jalvinor.CF.OTDR.Logic.CPWSection());
            oResults.PulseWidth = GetFromBytesUShort(arryRawData, iOffset);
            // The raw pulse width is scaled by 10, so 100 becomes 1000.
            oResults.PulseWidth = oResults.PulseWidth * 10;
            iOffset += 2;

            //2 bytes -- number of samples
            int nNumOfSamples = GetFromBytesUShort(arryRawData, iOffset);
            iOffset += 2;

            //2 bytes -- correct IOR (*10000)
            oResults.IOR = GetFromBytesUShort(arryRawData, iOffset) / 10000.0f;
            // The IOR word is divided by 10000, so 14682 becomes 1.4682.
            iOffset += 2;

            // 2 bytes -- correct BSC (*10)		
            oResults.BackscatterCoef = (float)-(Math.Abs((double)(GetFromBytesUShort(arryRawData, iOffset) / 10.0f)));
            // Backscatter, and the reflectance threshold below, become negative tenths: 800 gives
            // -80.0.
            iOffset += 2;

            //2 bytes -- correct sample spacing (*500,000)
            //NOTE:  sample spacing must be = to sample spacing * 10,000 to get to picoseconds
            int nSampleSpacing = GetFromBytesUShort(arryRawData, iOffset) * 500000;
            // Sample spacing holds raw × 500000; raw 2 gives 1000000, which is used for Range.Time
            // and DataPointSpacing at the end.
            iOffset += 2;

            //2 bytes -- correct wavelength (x 10)
            oResults.Wavelength = GetFromBytesShort(arryRawData, iOffset); // (value / 10)
            // Wavelength is stored as decoded, without dividing by 10.
            iOffset += 2;

            // 2 bytes -- unit pulse width?		127-128
            GetFromBytesUShort(arryRawData, iOffset);
            iOffset += 2;

            // 2 bytes -- unit IOR?			129-130
            GetFromBytesUShort(arryRawData, iOffset);
            iOffset += 2;

            // 2 bytes -- unit sample spacing?	131-132            	
            oResults.NoiseFloorLevel = (ushort)(GetFromBytesUShort(arryRawData, iOffset) * 100);
            iOffset += 2;

            // 2 bytes -- loss threshold
            oResults.LossThreshold = GetFromBytesUShort(arryRawData, iOffset) / 10.0f;
            iOffset += 2;

            // 2 bytes -- correct reflectance threshold
            oResults.ReflThreshold = (float)-(Math.Abs((double)(GetFromBytesUShort(arryRawData, iOffset) / 10.0f)));
            iOffset += 2;

            // 2 bytes -- correct eof threshold
            oResults.EndThreshold = GetFromBytesUShort(arryRawData, iOffset) / 10.0f;
            // This step leaves the offset at 294; the next 20 bytes are skipped, so the text
            // fields begin at 314.
            iOffset += 2;

            // 2 bytes -- unit loss			143-144
            // 2 bytes -- unit reflectance		145-146
            // 2 bytes -- unit EOF			147-148
            iOffset += 20;

            // 10 bytes -- module number         
            string sModuleNumber = ASCIIEncoding.BigEndianUnicode.GetString(arryRawData, iOffset, 10);
            // Text fields are UTF-16 big-endian, so the 10-byte module number is 5 characters;
            // padding spaces and NULs are trimmed.
            iOffset += 10;
            if (sModuleNumber.Length > 0)
                oResults.ModuleID = sModuleNumber.Trim(new char[] { ' ', '\0' });

            // 16 bytes -- product number
            string sProduct = ASCIIEncoding.BigEndianUnicode.GetString(arryRawData, iOffset, 16);
            if (sProduct.Length > 0)
                oResults.MainFrameID = sProduct.Trim(new char[] { 'V', ' ', '\0' });
            iOffset += 16;

            // 16 bytes -- Software Revision
            string sSWRevision = ASCIIEncoding.BigEndianUnicode.GetString(arryRawData, iOffset, 16);
            if (sSWRevision.Length > 0)
                oResults.SoftwareRev = sSWRevision.Trim(new char[] { ' ', '\0' });
            iOffset += 16;

            // 16 bytes -- Manufacturer
            string sManufacturer = ASCIIEncoding.BigEndianUnicode.GetString(arryRawData, iOffset, 16);
            if (sManufacturer.Length > 0)
                oResults.SupplierName = sManufacturer.Trim(new char[] { ' ', '\0' });
            // The manufacturer ends at 372, and skipping 28 and then 128 bytes puts the first
            // sample at 528.
            iOffset += 16;

            // 28 bytes -- default message
            iOffset += 28;

            // 128 bytes -- space holder
            iOffset += 128;

            // 2 bytes per sample -- trace data sets nNumOfSamples
            ushort[] arryposTraceData = new ushort[nNumOfSamples];
            for (int nIndex = 0; nIndex < arryposTraceData.Length; nIndex++)
            {
                //2 bytes per sample -- trace data sets num_of_samples
                arryposTraceData[nIndex] = GetFromBytesUShort(arryRawData, iOffset);
                iOffset += 2;
            }
            oResults.SetDataPointArray(arryposTraceData);

            oResults.NoiseFloorScaleFactor = 1000;
            // Range.Time is raw × 50 × samples, so raw 2 with 1000 samples gives 100 × 1000 =
            // 100000. DataPointSpacing becomes raw × 1000, here 2000.
            oResults.Range.Time = (nSampleSpacing / 10000) * nNumOfSamples; //Number of Datapoints to picoseconds
            oResults.PWSections[0].DataPointSpacing = nSampleSpacing / 500; //raw millimeters per point, as the range
            oResults.PWSections[0].DataPointCount = nNumOfSamples;
            return oResults;
        }
    }

    
}
