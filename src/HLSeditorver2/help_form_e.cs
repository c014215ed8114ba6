/*
 * Passes an English title and English page texts to help_form's protected constructor, which
 * builds the same six tabs from tab_names. Nothing else differs from the Japanese window, so any
 * change to a page has to be made in both arrays.
 */
namespace HLSeditorver2
{
    /// <summary>
    /// The register help in English, with the tabs of help_form.
    /// </summary>
    public class help_form_e : help_form
    {
        /// <summary>
        /// Must keep one entry per tab_names caption and in the same order, because help_form puts
        /// entry i on tab i and indexes this array by tab_names' length.
        /// </summary>
        private static readonly string[] pages_e =
        {
            "BCR (58Eh) basic control register\n\n" +
            "bits 0-1: speed  1 = 3Mbps, 2 = 6Mbps, 3 = 12Mbps (0 is shown as EXC)\n" +
            "bit 4: 1 = full duplex (FULL), 0 = half duplex (HALF)\n" +
            "bits 8-10: LF (hub count 0-7), shown in red when not 0\n\n" +
            "Reset value 0013h (12Mbps, FULL, LF 0). Set it in the Command window (Network).",
            "SCR (580h) scan control register\n\n" +
            "bits 0-5: last SA of a continuous scan\n" +
            "bits 8-13: last SA of a single scan\n\n" +
            "A low byte other than 0 shows RUN and turns SA 0 up to the last SA blue in the area windows; 0 shows STOP.\n" +
            "While RUN, 101h-4FFh cannot be written. Start and stop it in the Command window (Scan).",
            "SSR (582h), HPR (584h)\n\n" +
            "The board's values, shown as 16-bit words. A value typed in Val is written to the register as it is.",
            "INT0R (586h) interrupt 0 status\n\n" +
            "The interrupt 0 status the board reports.\n" +
            "A value typed here is the mask: the interrupt 0 status and counter are cleared, then the mask is written to INT0R.\n" +
            "Reset writes FFh.",
            "INT1R (588h) interrupt 1 status\n\n" +
            "The interrupt 1 status the board reports.\n" +
            "A value typed here is the mask: the interrupt 1 status and counter are cleared, then the mask is written to INT1R.\n" +
            "Reset writes FFh.",
            "C1CR (58Ah), C2CR (58Ch)\n\n" +
            "The board's values, shown as 16-bit words. A value typed in Val is written to the register as it is.",
        };

        /// <summary>
        /// The main window uses this class when it is opened with language 1 and help_form
        /// otherwise.
        /// </summary>
        public help_form_e(short x, short y) : base(x, y, "=== Help ===", pages_e)
        {
        }
    }
}
