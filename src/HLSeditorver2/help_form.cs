/*
 * Builds a tabbed help window with one full-size label per register page and takes the page texts
 * from the caller. The public constructor passes the Japanese pages, and the protected one is
 * shared with help_form_e, which passes its own array and title. Tab captions always come from
 * tab_names, so a pages array needs at least as many entries as tab_names, in the same order; a
 * shorter one makes the loop throw.
 */
using System.Drawing;
using System.Windows.Forms;

namespace HLSeditorver2
{
    /// <summary>
    /// The register help in Japanese, one tab a register in the order regHelpMap selects: 0 BCR,
    /// 1 SCR, 2 SSR/HPR, 3 INT0R, 4 INT1R, 5 C1CR/C2CR. help_form_e holds the same in English.
    /// </summary>
    public class help_form : Form
    {
        public TabControl tabControl1;

        /// <summary>
        /// The order of these captions fixes which page lands on which tab, and the pages arrays
        /// follow the same order.
        /// </summary>
        private static readonly string[] tab_names = { "BCR", "SCR", "SSR/HPR", "INT0R", "INT1R", "C1CR/C2CR" };

        /// <summary>
        /// Entry i is shown on tab i.
        /// </summary>
        private static readonly string[] pages_j =
        {
            "BCR (58Eh) 基本制御レジスタ\n\n" +
            "ビット0-1: 通信速度  1 = 3Mbps, 2 = 6Mbps, 3 = 12Mbps (0 は EXC と表示)\n" +
            "ビット4: 1 = 全二重 (FULL), 0 = 半二重 (HALF)\n" +
            "ビット8-10: LF (ハブ数 0-7)。0 以外は赤で表示\n\n" +
            "リセット値 0013h (12Mbps, FULL, LF 0)。コマンド画面の Network で設定できます。",
            "SCR (580h) スキャン制御レジスタ\n\n" +
            "ビット0-5: 連続スキャンの最終SA\n" +
            "ビット8-13: シングルスキャンの最終SA\n\n" +
            "下位バイトが 0 以外のとき RUN と表示し、エリア画面の SA 0 から最終SA までを青で表示します。0 のときは STOP です。\n" +
            "RUN 中は 101h-4FFh への書き込みはできません。コマンド画面の Scan で開始・停止できます。",
            "SSR (582h), HPR (584h)\n\n" +
            "ボードから読んだ値を16ビットで表示します。Val に入力した値はそのままレジスタに書き込まれます。",
            "INT0R (586h) 割り込み0 ステータス\n\n" +
            "ボードが報告する割り込み0 のステータスを表示します。\n" +
            "値を入力するとマスクとして扱い、割り込み0 のステータスとカウンタをクリアしてから INT0R に書き込みます。\n" +
            "Reset では FFh を書き込みます。",
            "INT1R (588h) 割り込み1 ステータス\n\n" +
            "ボードが報告する割り込み1 のステータスを表示します。\n" +
            "値を入力するとマスクとして扱い、割り込み1 のステータスとカウンタをクリアしてから INT1R に書き込みます。\n" +
            "Reset では FFh を書き込みます。",
            "C1CR (58Ah), C2CR (58Ch)\n\n" +
            "ボードから読んだ値を16ビットで表示します。Val に入力した値はそのままレジスタに書き込まれます。",
        };

        /// <summary>
        /// Chains to the shared constructor with the Japanese title and pages.
        /// </summary>
        public help_form(short x, short y) : this(x, y, "=== ヘルプ ===", pages_j)
        {
        }

        /// <summary>
        /// Protected so that only a subclass can supply its own title and pages.
        /// </summary>
        protected help_form(short x, short y, string title, string[] pages)
        {
            this.SuspendLayout();
            this.tabControl1 = new TabControl();
            this.tabControl1.Dock = DockStyle.Fill;
            this.tabControl1.Name = "tabControl1";
            // The loop runs over tab_names, not pages, so any extra entries in pages are never
            // shown.
            for (int i = 0; i < tab_names.Length; i++)
            {
                TabPage page = new TabPage(tab_names[i]);
                Label text = new Label();
                // The docked label fills its tab, so each page's text wraps inside the fixed 520
                // by 240 client area.
                text.Dock = DockStyle.Fill;
                text.Padding = new Padding(6);
                text.Text = pages[i];
                page.Controls.Add(text);
                this.tabControl1.TabPages.Add(page);
            }
            // With no control box, the window has no close button of its own.
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.ClientSize = new Size(520, 240);
            this.ControlBox = false;
            this.Controls.Add(this.tabControl1);
            this.Location = new Point(x, y);
            this.Name = "help_form";
            this.StartPosition = FormStartPosition.Manual;
            this.Text = title;
            this.ResumeLayout(false);
        }
    }
}
