using System;

namespace BaseFrame
{
    /// <summary>
    /// The game's clock: the device clock moved to the server's time once the server has sent it.
    /// </summary>
    public static class BF_Time
    {
        private static TimeSpan _serverOffset = TimeSpan.Zero;

        public static void SetServerTime(DateTime serverTime)
        {
            _serverOffset = serverTime - DateTime.Now;
        }

        public static DateTime GetNowDateTime()
        {
            return DateTime.Now + _serverOffset;
        }
    }
}
