/*
 * Mirrors the Win32 SYSTEMTIME field order so kernel32 clock calls can fill or read it by
 * reference.
 */
namespace NordeRex.CommonBLL
{
    public struct SystemTime
    {

        public ushort wYear;
        public ushort wMonth;
        public ushort wDayOfWeek;
        public ushort wDay;
        public ushort wHour;
        public ushort wMinute;
        public ushort wSecond;
        public ushort wMiliseconds;
    }

}
