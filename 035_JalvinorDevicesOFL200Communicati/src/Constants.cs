/*
 * Gathers the values shared by the serial protocol and the flash reads: the packet start byte, the
 * guard word that the file table must begin with, the read sizes, and error codes counting up from
 * 11000.
 */
namespace Jalvinor.Devices.OFL200.Communications
{
    public static class Constants
    {
        public enum OFL200Errors
        {
            /// <summary>
            /// Each later member counts up by one from this value, so errCheckSum is 11001 and
            /// errCancelled is 11005.
            /// </summary>
            errTimeout = 11000,
            errCheckSum,
            errCommunication,
            errWrongVersion,
            errFlashNotInit,
            errCancelled,
        }

        public const int PROT_SOH = 1;
        public const int MAXFILES = 48;
        public const short FILE_DOWNLOADER_VER = 32;
        public const int BOOTLOADER_VER = 16;
        public const int FNAMELENGTH = 17;
        public const int FLASHPAGESIZE = 264;
        public const int FILEPAGES = 17;
        public const int PACKET_LENGTH = 64;

        public const int FLSH_GUARD = 1290; //0x50A

        public const int FLSH_HEADER_START = 132;
        public const int FLSH_HEADER_SIZE = 54;

        public const int FLSH_FILE_SIZE = 4488;        // 0x1188;
    }
}
