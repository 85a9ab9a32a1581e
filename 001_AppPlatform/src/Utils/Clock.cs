/*
 * Supplies the current date and time in a configurable zone, plus a separately fetched network
 * time. Now and Today take the system UTC time and pass it through ToClubTime, which resolves this
 * same singleton and reads its TimeZone. Changing TimeZone therefore shifts every value they
 * return.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using App.Platform.Exceptions;
using App.Platform.Ioc;

namespace App.Platform.Utils
{
    [Provides(typeof(Clock), Singleton = true)]
    public class Clock
    {
        public DateTime Now
        {
            get { return DateTime.UtcNow.ToClubTime(); }
        }

        public DateTime Today
        {
            get { return DateTime.UtcNow.ToClubTime().Date; }
        }
        
        /// <summary>
        /// Asks an NTP server for the time over UDP and returns it as UTC, without converting it to
        /// TimeZone. On any exception, including a DNS failure or the 3000 ms receive timeout, it
        /// falls back to DateTime.UtcNow.
        /// </summary>
        public DateTime GetNetworkTime()
        {
            DateTime networkTime;
            try
            {
                var ntpData = new byte[48];
                ntpData[0] = 0x1B;
                IPEndPoint ip;
                if (IPAddress.TryParse("time-a.nist.gov", out var ipAddress))
                {
                    ip = new IPEndPoint(ipAddress, 123);
                }
                else
                {
                    var addresses = Dns.GetHostAddresses("time-a.nist.gov");
                    if (!addresses.Any())
                        throw new NtpNetworkException($"DNS failure for time-a.nist.gov", null, null, null);
                    ip = new IPEndPoint(addresses.First(), 123);
                }

                using (var socket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp))
                {    
                    socket.Connect(ip);
                    socket.ReceiveTimeout = 3000;
                    socket.Send(ntpData);
                    socket.Receive(ntpData);
                    socket.Close();
                }
                
                // Bytes 40 and 44 hold the reply's transmit timestamp: whole seconds since 1900
                // and the fraction of a second, both big-endian, so each is byte-swapped before
                // use.
                ulong intPart = BitConverter.ToUInt32(ntpData, 40);
                ulong fractPart = BitConverter.ToUInt32(ntpData, 44);
                intPart = SwapEndianness(intPart);
                fractPart = SwapEndianness(fractPart);
                // The fraction counts units of 1/2^32 second, so 0x80000000 gives 2147483648 *
                // 1000 / 4294967296 = 500 ms, added to the seconds times 1000.
                var milliseconds = intPart * 1000 + (fractPart * 1000) / 0x100000000L;
                networkTime = (new DateTime(1900, 1, 1, 0, 0, 0, DateTimeKind.Utc)).AddMilliseconds((long) milliseconds);
            }
            catch (Exception e)
            {
                networkTime = DateTime.UtcNow;
            }

            return networkTime;
        }

        /// <summary>
        /// Reverses the order of the four low bytes, so 0x11223344 becomes 0x44332211.
        /// </summary>
        private uint SwapEndianness(ulong x)
        {
            return (uint) (((x & 0x000000ff) << 24) +
                           ((x & 0x0000ff00) << 8) +
                           ((x & 0x00ff0000) >> 8) +
                           ((x & 0xff000000) >> 24));
        }

        /// <summary>
        /// Defaults to UTC, so until it is set, Now equals DateTime.UtcNow.
        /// </summary>
        public TimeZoneInfo TimeZone { get; set; } = TimeZoneInfo.Utc;
    }
}
