/*
 * Turns a region name into its list of channel frequencies as formatted strings, plus F1 and Dec,
 * the first frequency and the step between channels. The constructor picks one case per name,
 * fills the list as F1 + i × Dec and formats each value with a fixed number of decimals, using the
 * current culture's decimal separator. Some tables have gaps, null slots or fixed entries, so
 * List, not F1 and Dec, is the full record of the channels.
 */
namespace Draderio.NetAPI.Protocol.IRP1
{
    public class FrequencyTable
    {
        public enum Name
        {
            CN_840_845 = 0x05,  // 大颌额1嘎괲킭뇹1嘎
            CN_920_925 = 0x00,  // 大颌額2嘎괲킭뇹2嘎
            US_902_928 = 0x01,  // 자쟌: 902.75 ~ 927.25
            US_902_914 = 0xF1,	// FCC Part 15 text
            US_915_928 = 0xF2,  // FCC Part 15 text
            EU_865_868 = 0x02,  // EU euroban860: 865.7 ~ 867.5
            CN_840_925 = 0x06,  // 大颌額1嘎괲킭뇹2嘎 42킭괲
            NCC_922_927 = 0xF3, // National Communications Commission
            ZA_915_919 = 0x08, // South Africa
            KR_917_920 = 0x03,  // 한국: 917.3 ~ 920.3
            UY_916_928 = 0xBA,  // Uruguay: 916.25 ~ 927.25
            PE_915_928 = 0xBB,  // Peru: 915.25 ~ 927.25
            SG_920_925 = 0x89,  // Singapore: 920.25 ~ 924.75
            MY_919_923 = 0x8A,  // Malaysia: 919.25 ~ 922.75
            AU_920_926 = 0x8B,  // Australia: 920.25 ~ 925.75
            HK_920_925 = 0x8C,  // Hong Kong: 920.25 ~ 924.75
            VN_920_925 = 0x90,  // Vietnam: 920.25 ~ 924.75
            BR_902_928 = 0xBC,  // Brazil: 902.75 ~ 927.25
            ID_920_923 = 0x8E,  // Indonesia: 920.25 ~ 922.75
            NZ_921_928 = 0x8D,  // New Zealand: 922.25 ~ 927.25
            JP_916_920 = 0x04,  // 일본: 916.8 ~ 920.8
            PH_918_920 = 0x8F   // Philippines: 918.25 ~ 919.75
        }

        /// <summary>
        /// list holds the formatted frequencies. f1 and dec are set per case, and in split tables
        /// they are restored after filling.
        /// </summary>
        private string[] list;
        private double f1, dec;

        public string[] List
        {
            get { return this.list; }
        }

        public double F1
        {
            get { return this.f1; }
        }

        public double Dec
        {
            get { return this.dec; }
        }

        public FrequencyTable(Name ftName)
        {
            // The case is chosen by enum member. A value outside these members matches no case,
            // which leaves List null and F1 and Dec at 0.
            switch (ftName)
            {
                // 16 channels 0.25 apart, with three decimals: 840.625 + 15 × 0.25 gives the last
                // entry, "844.375".
                case Name.CN_840_845:
                    this.f1 = 840.625; this.dec = 0.25;
                    this.list = new string[16];
                    for (int i = 0; i < 16; i++)
                        this.list[i] = (this.f1 + i * this.dec).ToString("000.000");

                    break;

                // The same 16-channel pattern starting at 920.625; the last entry is "924.375".
                case Name.CN_920_925:
                    this.f1 = 920.625; this.dec = 0.25;
                    this.list = new string[16];
                    for (int i = 0; i < 16; i++)
                        this.list[i] = (this.f1 + i * this.dec).ToString("000.000");

                    break;

                // 50 channels 0.5 apart starting at 902.75; index 49 gives 902.75 + 24.5 =
                // "927.25".
                case Name.US_902_928:
                    this.f1 = 902.75; this.dec = 0.5;
                    this.list = new string[50];
                    for (int i = 0; i < 50; i++)
                        this.list[i] = (this.f1 + i * this.dec).ToString("000.00");

                    break;

                // Keeps the 50-slot layout but fills only indices 0–24, which run from 902.75 to
                // 914.75; indices 25–49 stay null.
                case Name.US_902_914:
                    this.f1 = 902.75; this.dec = 0.5;
                    this.list = new string[50];
                    for (int i = 0; i < 25; i++)
                        this.list[i] = (this.f1 + i * this.dec).ToString("000.00");

                    break;

                // Fills only indices 25–49, starting at 902.75 + 25 × 0.5 = 915.25. Indices 0–24
                // stay null, so each filled index holds the same string as in US_902_928, while F1
                // still reads 902.75.
                case Name.US_915_928:
                    this.f1 = 902.75; this.dec = 0.5;
                    this.list = new string[50];
                    for (int i = 25; i < 50; i++)
                        this.list[i] = (this.f1 + i * this.dec).ToString("000.00");

                    break;

                // Four channels 0.6 apart, with one decimal: "865.7", "866.3", "866.9" and
                // "867.5".
                case Name.EU_865_868:
                    this.f1 = 865.7; this.dec = 0.6;
                    this.list = new string[4];
                    for (int i = 0; i < 4; i++)
                        this.list[i] = (this.f1 + i * this.dec).ToString("000.0");
                    break;

                // Two 16-channel blocks share one 32-entry list: indices 0–15 run from 840.625,
                // and indices 16–31 run from 920.625, with i − 16 restarting the offset. f1 is
                // reset to 840.625 afterwards so that F1 reports the first entry, but the jump
                // from 844.375 to 920.625 means Dec does not describe the whole list.
                case Name.CN_840_925:
                    this.f1 = 840.625; this.dec = 0.25;
                    this.list = new string[32];
                    for (int i = 0; i < 16; i++)
                        this.list[i] = (this.f1 + i * this.dec).ToString("000.000");

                    this.f1 = 920.625;
                    for (int i = 16; i < 32; i++)
                        this.list[i] = (this.f1 + (i - 16) * this.dec).ToString("000.000");

                    this.f1 = 840.625;
                    break;

                // 11 channels, from 922.25 to 922.25 + 10 × 0.5 = 927.25.
                case Name.NCC_922_927:
                    this.f1 = 922.25; this.dec = 0.5;
                    this.list = new string[11];
                    for (int i = 0; i < 11; i++)
                        this.list[i] = (this.f1 + i * this.dec).ToString("000.00");
                    break;

                // 17 channels 0.2 apart, with one decimal, from "915.6" to 915.6 + 16 × 0.2 =
                // "918.8".
                case Name.ZA_915_919:
                    this.f1 = 915.6; this.dec = 0.2;
                    this.list = new string[17];
                    for (int i = 0; i < 17; i++)
                        this.list[i] = (this.f1 + i * this.dec).ToString("000.0");
                    break;

                // 23 channels, ending at 916.25 + 22 × 0.5 = 927.25.
                case Name.UY_916_928:
                    this.f1 = 916.25; this.dec = 0.5;
                    this.list = new string[23];
                    for (int i = 0; i < 23; i++)
                        this.list[i] = (this.f1 + i * this.dec).ToString("000.00");
                    break;

                // 25 channels, ending at 915.25 + 24 × 0.5 = 927.25.
                case Name.PE_915_928:
                    this.f1 = 915.25; this.dec = 0.5;
                    this.list = new string[25];
                    for (int i = 0; i < 25; i++)
                        this.list[i] = (this.f1 + i * this.dec).ToString("000.00");
                    break;

                // 10 channels, from 920.25 to 924.75; the HK and VN tables below are identical.
                case Name.SG_920_925:
                    this.f1 = 920.25; this.dec = 0.5;
                    this.list = new string[10];
                    for (int i = 0; i < 10; i++)
                        this.list[i] = (this.f1 + i * this.dec).ToString("000.00");
                    break;

                // 8 channels, ending at 919.25 + 7 × 0.5 = 922.75.
                case Name.MY_919_923:
                    this.f1 = 919.25; this.dec = 0.5;
                    this.list = new string[8];
                    for (int i = 0; i < 8; i++)
                        this.list[i] = (this.f1 + i * this.dec).ToString("000.00");
                    break;

                // 12 channels, ending at 920.25 + 11 × 0.5 = 925.75.
                case Name.AU_920_926:
                    this.f1 = 920.25; this.dec = 0.5;
                    this.list = new string[12];
                    for (int i = 0; i < 12; i++)
                        this.list[i] = (this.f1 + i * this.dec).ToString("000.00");
                    break;

                case Name.HK_920_925:
                    this.f1 = 920.25; this.dec = 0.5;
                    this.list = new string[10];
                    for (int i = 0; i < 10; i++)
                        this.list[i] = (this.f1 + i * this.dec).ToString("000.00");
                    break;

                case Name.VN_920_925:
                    this.f1 = 920.25; this.dec = 0.5;
                    this.list = new string[10];
                    for (int i = 0; i < 10; i++)
                        this.list[i] = (this.f1 + i * this.dec).ToString("000.00");
                    break;

                // Two blocks: indices 0–9 cover 902.75 to 907.25, and indices 10–34 restart at
                // 915.25 and reach 915.25 + 24 × 0.5 = 927.25. f1 goes back to 902.75 afterwards,
                // so F1 is the first entry, and nothing between 907.25 and 915.25 appears.
                case Name.BR_902_928:
                    this.f1 = 902.75; this.dec = 0.5;
                    this.list = new string[35];
                    for (int i = 0; i < 10; i++)
                        this.list[i] = (this.f1 + i * this.dec).ToString("000.00");
                    this.f1 = 915.25;
                    for (int i = 10; i < 35; i++)
                        this.list[i] = (this.f1 + (i - 10) * this.dec).ToString("000.00");
                    this.f1 = 902.75;
                    break;

                // The same 11 channels as NCC_922_927, from 922.25 to 927.25.
                case Name.NZ_921_928:
                    this.f1 = 922.25; this.dec = 0.5;
                    this.list = new string[11];
                    for (int i = 0; i < 11; i++)
                        this.list[i] = (this.f1 + i * this.dec).ToString("000.00");
                    break;

                // 6 channels, from 920.25 to 922.75.
                case Name.ID_920_923:
                    this.f1 = 920.25; this.dec = 0.5;
                    this.list = new string[6];
                    for (int i = 0; i < 6; i++)
                        this.list[i] = (this.f1 + i * this.dec).ToString("000.00");
                    break;

                // 6 channels 0.6 apart, printed with two decimals, from "917.30" to 917.3 + 5 ×
                // 0.6 = "920.30".
                case Name.KR_917_920:
                    this.f1 = 917.3; this.dec = 0.6;
                    this.list = new string[6];
                    for (int i = 0; i < 6; i++)
                        this.list[i] = (this.f1 + i * this.dec).ToString("000.00");
                    break;

                // Only the first four entries follow F1 + i × 1.2: "916.80", "918.00", "919.20"
                // and "920.40". The last two are fixed strings 0.2 apart, so Dec holds only for
                // indices 0–3.
                case Name.JP_916_920:
                    this.f1 = 916.8; this.dec = 1.2;
                    this.list = new string[6];
                    for (int i = 0; i < 4; i++)
                        this.list[i] = (this.f1 + i * this.dec).ToString("000.00");
                    this.list[4] = "920.60";
                    this.list[5] = "920.80";
                    break;

                // 4 channels, from 918.25 to 919.75.
                case Name.PH_918_920:
                    this.f1 = 918.25; this.dec = 0.5;
                    this.list = new string[4];
                    for (int i = 0; i < 4; i++)
                        this.list[i] = (this.f1 + i * this.dec).ToString("000.00");
                    break;
            }
        }
    }
}
