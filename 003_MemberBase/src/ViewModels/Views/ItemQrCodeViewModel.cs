/*
 * Produces the text for a time-based QR code. CreateTotp builds a per-item TOTP generator from a
 * shared Base32 key and the item Id. GenerateQrString formats the current code into QrCodePattern,
 * so CreateTotp must run before it.
 */
using App.Platform.ViewModels.Base;
using App.Platform.Ioc;
using OtpNet;
using App.Platform.Services;
using App.Platform.Utils;

namespace Member.Base.ViewModels.Views
{
    public class ItemQrCodeViewModel : ExtendedBindableObject
    {
        private string _qrCodeString;

        public long Id { get; set; }

        public string Name { get; set; }

        public bool IsNotSingle { get; set; }

        public string QrCodePattern { get; set; }

        public string QrCodeString
        {
            get => _qrCodeString;
            set => SetField(ref _qrCodeString, value);
        }

        public Totp TotpNet { get; private set; } = null;


        public async void CreateTotp(string secureKeyBase32, int interval)
        {
            // Example: Id 42 becomes "0000000042". Ids longer than ten digits stay unpadded.
            var totpKey = Id.ToString().PadLeft(10, '0');

            string concatedKey = Base32Encoding.ToString(System.Text.Encoding.ASCII.GetBytes(totpKey));
            var mixedSecureTotpKeyBase32 = secureKeyBase32 + concatedKey;

            byte[] secretKey = Base32Encoding.ToBytes(mixedSecureTotpKeyBase32);

            TimeCorrection timeCorrection = null;

            // When offline, no time correction is passed to the generator.
            if (Resolver.Resolve<ConnectivityService>().IsInternetAvailable)
            {
                var networkTime = Resolver.Resolve<Clock>().GetNetworkTime();
                timeCorrection = new TimeCorrection(networkTime);
            }

            // Codes are six digits, SHA-1 based, and change every interval seconds.
            TotpNet = new Totp(secretKey, interval, OtpHashMode.Sha1, totpSize: 6, timeCorrection: timeCorrection);
        }

        public void GenerateQrString()
        {
            var otp = TotpNet.ComputeTotp();
            // The {0} placeholder in QrCodePattern receives the code.
            QrCodeString = string.Format(QrCodePattern, otp);
        }
    }
}
