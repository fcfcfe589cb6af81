/*
 * Appends a fixed text picture to an HTML report that the caller is building in a StringBuilder.
 * The picture rows are stored in one static read-only string array that is built once when the
 * type initializes and shared by every ExceptionManager instance. The appending method reads that
 * array in index order and never changes it. The caller owns the builder and passes it in at any
 * point in the document. The method only appends: it returns nothing and leaves earlier content
 * untouched, so the picture lands wherever the builder ends. The output is a preformatted block
 * that wraps a tiny-font span, with one row per line.
 */
using System.Text;

namespace GalvoRo
{
    /// <summary>
    /// 例外管理クラス
    /// </summary>
    public partial class ExceptionManager
    {
        /// <summary>
        /// HTML出力用のアスキーアート（各行）
        /// </summary>
        private static readonly string[] GodzillaArtLines = new string[]
        {
            "                                                                                                                                                                                                        ",
            "                                                                                                                                                                                                        ",
            "                                                                                                                                                                                                        ",
            "                                                                                                                                                                                                        ",
            "                                                                                                                                                                                                        ",
            "                                                                                                                                                                                                        ",
            "                                                                                                                                                                                                        ",
            "                                                                       ss                                                                                                                               ",
            "                                                                      +/s                                                                                                                           ++/:",
            "                                                                     y/./ys                                                                                                                      +:-.```",
            "                                                                    sh/ ssy                                                                                                                    +:.``````",
            "                                                                    sh/hds yssys                                                                                                         ++   /.````````",
            "                                                                    sh-.-.:y yy                                                                                                    +/:-......-``````````",
            "                                                                     h:`-/+ yy                                                                                           +++     /-.````````````````````",
            "                                                                     y/--//shsss                                                                              ++++  +/--......-:-```````````````````````",
            "                                                               sss ss+-.`. yyyys                 syhdmdhyss                                               +/:........```````````````````````````````````",
            "                                                              shmmh -`-//shyhys                 smNMMMMMMNNmhs                                         +:-.`````````````````````````````````````````````",
            "                                                            sdNMNd/-`.-:sysyys                   dNMMMMMMMMMMNmmdhys                                   +////////:::::::::::-------...............```````",
            "                                                          shmMNd+:.: s/+ sys                      hmNMMMMMMMMMmydmNNms                                                               ++++++++++++++/////",
            "                                                      s   dMMds:`.: yyshds                        sydNMMNMMMMMy:-/mMMh                                                                                  ",
            "                                                    ssys  yy+:/:-:+++yNMNs                           sNMMMMMMMMmdmMMMmh                                                                                 ",
            "                                                    y+++s :.`.+ys+ y+syNm                             yMMMMMMMMMMMMMMMNy                                                                                ",
            "                                                    s :/:```-+  +hNNs+dMm                             dMMMMMMMNMMMMMMMms                                                                                ",
            "                                                     +-```.:/.:sssdMNNMMNh                          smNNmmNNMMMMMMMMMMNy                                                                                ",
            "                                                   /-```../-:smmshNMMMMMMMmhs                       yNMNmhdNMMNNMMMMMMmyss s                                                                            ",
            "                                                 +-`.---.+/ hysymMMMMMMMMMMMNh                       dMMNNNNNNMMMMMMMMmNdNddh                                                                           ",
            "                                               +::-..//.`- ys   yMMMMMMMMMMMMMms                 + ymNNNNNNNNNNNNNNMMMNhhmhdy                                                                           ",
            "                                              :-..``````+ys      hMMMMMMMMMMMMMNmmmddddhyyyyhhhhhdmMNNNNNNNNNNNNNNNNNMNhhhhhds                                                                          ",
            "                                           s +-.``````/ys         dMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMNNNNNNNNNNNNNNNNNMMdhmmhy                                                                           ",
            "                                           ss+.````./yy            dMMMMMMMMMMMMMMMMMMMMMMMMMMMMMNMMMNNNNNNNNNNNNNNNNMNs  s     shhds                                                                   ",
            "                                           s -```.+yys              yNMMMMMMMMMMMMMMMMMMMMMMMMNNMMNNNNNNNNNNNNNNNNNNNMMd  shhdshdhhms                                                                   ",
            "                                           shy+/sys                  shmMMMMMMMMMMMMMMMMMMMMNNNMMMMNNNNNNNNNNNNNNNMMMMMNyhhhhmdhyydh                                     shdmds                         ",
            "                                            sss                         shmNNMMMMMMMMMMMMNNNNNMMMMNNNNNNNNNNNNNNNNNNNNNNNNdhyhhyyhm                                   sdmNMMMNy                 +/:---:/",
            "                                                                            shdmNNMMMMMMMNNNMMMMMNNNNNNNNNNNNNNNNNNNNNNNNNMNmdhyyhd                                 sdNMMMMMmy                +:.```````",
            "                                                                                ssyyhdNMMNNNNNMNNNNNNNNNNNNNNNNNNNNNNNNNNNNMMMNmddms                              shNMMMMMNh                +-``````````",
            "                                                                                      sNMMNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNMNMNMNdy                            dmMMMMMds            +/::-.```````````",
            "                                                                                       mMMMNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNMMMMMMNds                         sNMMMMMNy       ++/:-.`````````````````",
            "                                                                                      yNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNdNMMMMMNs                        yMMMMMMN      +:--......---------------",
            "                                       +/////+                                        mNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNMNNNNNMMMMMMMmy                       yMMMMMMNy      +++++++++               ",
            "                                    /:..`````..-/                                    hNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNmmNMMMMMMMMMMMMMMMNh                      smmMMMMMms                             ",
            "                                   :.````````````-/                                 yNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNhNNMMMMNMNNNMMMMMmNd                      sdmMMMMMMmy                            ",
            "                                 +-````````````````-+                              yNMNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNhNNNhNNNNNNNMMMMNdds                        dMMMMMMMNh                           ",
            "                                +-``````````````````-://+                         sNMMNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNssyhdmNNNNNNNNMMMMNd                         mMMMMMMMMmy                         ",
            "                             +/:.```````````````````````.:/:----:/                dMMMNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNmyhhdddddmNNNdNNNNmy                         sNMMNMMMMMNds                       ",
            "                           +:.````````````````````````````````````.-:/+          hNMMNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNdyhmhyyyhhhhhmys                            yNNNNMMMMMMNs                      ",
            "++    +++              +:--.``````````````````````````````...---:---:/+        ymMMMMMNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNmhyhyyyyyyyyhhds                             hdNNNMMMMMMmy                     ",
            "`.-::-....:++        +:.``````````````````````...-------.......-:/+++        sdNMMMMMNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNdhyyyyyyyyyhhhdhs                            shNMMMMMMMMNds                   ",
            "````````````.-/++   :................-----::/++     +/:-.......--:://+      smNMMMMNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNMMmhyyyyyyydmhhhds                              yNMMNMMMMMMms                  ",
            "``````````...---:/   +++++ ++++++++                                        smMMMMMMNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNMMNNmhhdhhhhddy                                  dNMNmMMMMMMms                 ",
            "::://////++                                 syys                          smMMMMMMMNNNNNNNNNNNNNNNNNNMMNNNNNNNNNNNNNNNNNNNMNNNNhhdmhhhhs                                  hmmMdmMMMMMMd                 ",
            "                                      s sssyhmmhss                        mMMMMMMMMNNNNNNNNNNNNNNNNMMNNNNNNNNNNNNNNNNNNNNNNNNNMNds                                        shdMMNMMMMMMNy                ",
            "                                s   syyhhddmmmmmhs                       dMMMMMMMMMMNNNNNNNNNNNNNMMNNNNNNNNNNNNNNNNNNNNNNNNNNNNMNs                                          yNMMMMMMMMMd                ",
            "                               ymddmmmmmmmmNmdddNdysss                  yNMMMMMMMMMMNNNNNNNNNNNNMMNNNNNNNNNNNNNNNNNNNNNNNNNNNNNMNm                                           dMMMMMMMMMMd               ",
            "                             ydmdyyhdhs yshhhyyhddddmh                 sNMMMMMMMMMMMMNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNhsyy  yddmsyhds                            hNMNNMMMMMMNs              ",
            "                        shhdddys:sysmy/:ssmNmsshdydyhs                 hMMMMMMMMMMMMMNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNMNmhdhhdhhNdhdds                           hmhNdNMMMMMMMh              ",
            "                          yh h/s/yh shhhdhyyydmdddyshys                mMMMMMMMMMNNMNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNMMmyyhhhhhhhhms                            ymdNmNMMMMMMMd              ",
            "                        shhyhdhyy /+: /s++ hmmdddmmdhdds              yNMMMMMMMMNNNNNNNNNNNNNMMNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNMMNhhhhhhhhhdd                              dNMMMMMMMMMMd              ",
            "                      syhs////::--+y/y yssdddy    hmhds               dMMMMMMNNNNNNNNNNMNNNNNMMMNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNMMMdyhhhhhyhhms                            smMMMMMMMMMMMd              ",
            "                      ss s++ /+ ssyhhdddhdddyyhhhy smNdyss            mMMMMMMNNNNNNNNNMMMMNNNNMMNmmmmNNNNNNNNNNNNNNNNNNNNNNNNNNNNMNMNhhdhyhddhhdh                         yyddmMMMMMMMMMMd              ",
            "                       yhyhhhhhhhyy ++s    syssyyyhhhhhhhdy  syss    sNMMMMMMMNNNNNNNNNNNNNNMNMMNmmmmmNNNNNNNNNNNNNNNNNNNNNNNNNNNMMMMmhmddhmysyys                        ymhmdhNMMMMMMMMNs              ",
            "                    shdhhyyys   +   s/s+++++ss ssssy +++shyhdmddds   sMMMMMMMMMNNNNNNNNmmmmNNNMMMMmmmmmmNNNNNNNNNNNNNNNNNNNNNNNNNNMMMMNds          shhhs                ddhdddNMMMMMMMMMNs              ",
            "                 ss   yss+         syyhhyyyyysssssss    ymmmmmmmmy    NMMMMMMMMMNNNMMNmmmmmmmNNMMMMNmmmmmmNNNNNNNNNNNNNNNNNNNNNNNNMMMMMNdy    sss ydhhdhsss       yhhhyhNMNNNNMMMMMMMMMMd               ",
            "               yddddhyysysyyysssssyhmddddddddddddddddddddmmNmmmmms    hMMMMMMMMMNNNNMNmmmmmmmmmNMMMMNNmmmmmmNNNNNNNNNNNNNNNNNNNNNNMMMMMMNNmhs dhhddhyhhhhhdy    hhdhhddmMMMMMMMMMMMMMNMNs               ",
            "              smmdmdhhhdddmdhyyssssymdddddddddddmmmmddddddmmmmmmmds   smMMMMMNNNNNNMMNNNmmmmmNNdyydNMMMNNNmmmmmmmNNNNNNMNNNNNNNNNNMMMMMMMMMNNmmmhhhhhhhhhhysyyyhNmdmmNNNMMMMMMMMMMMNmmNy          s     ",
            "syyhhhhddhs   hmmdmddmmdmmmdmmdhsssymddddddddmddddddhhdddhddNmmmmdsssyyhMMMMMNNNNNNMMNNMNmmmmNNms   shdmNMNNNNmmmmmmmNMMMNNNNNNNNNMMMMMMMMMMMMMMNddddddddmmNNNNMMMNNNNNMMMMMMMMMMNNmmmh          /-.-+s ",
            "dddmmmmddmmhs hmmmmhhdmmmmmmmmdhsssymdmmdhhhdmdddddmmdddddddmmmmNmddddddmMMMMNNNNNNMMMNMNmmmmNMMmyysssyyyddmNMMNNNNNNMMMMMNNNNNNNNMMMMMMMMMMMMMMMMNmmmmmNNNMMMMMMMMMMMMMMMMMMMMMNmmmmy       +/-.`````: ",
            "mmdmmmmdddddssdmmmmhhdmdmmmmmmmdddddmdddhhhdmddddddhhyhdddhhhhhhhhyyyyyhhhmMMMMMMMMMMMMMMNmmNMMMMNmddddddhhhddmdmmNMMMMMMMMMNNNNNNMMMMMMMMMMMMMMMMMMMMMMNMMMMMMMMMMMMMMMMMMNNMMMNmmmyyyyhhyyssss+ s/.-`.",
            "mmddmmmddhs  shmmmdmmmmmmmmmmdddddmdhhhhhhhhhddddddyyyyyyyyyyyyyyyyyyyyyyyydNMMMMMMMMMMMMNNNMMMMMMmhhhhhdddddddhyyhNNMMMNNNNmmNNNNNMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMNNNNNNMMNmmddddddddmmmmmmmmmhh +",
            "yyyshNhssyyhhhdddddmmmmmmmmmdddddddddhhhddhddddhddhyyyyyyyyyyyhhhhhhhhhhhhhhdNMMMMMMMMMMMMNMMMMMMMmdddddddddddddddddmNNMMNNmmmmmmNNNNNNMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMNNNmmmNMNmmmmmdddmmmmmmmdddmmmddd",
            "   shNmddddddddhhhhdddmNdddhhhhhyyyhhhhhNNdmmdhhhhhhddddddddddddddddddddddddddNMMMMMMMMMMMMMMMMMMMmddddddddddddddddddddmmNNNNNNNmmmmmmNNNNNNMMMMMMMMMMMMMMMMMMMMNNNMMMNNmmmmmNmmmmmmmmmmmmmmmmmmmmmmmmdd",
            "yyyyyhhhhyyyyyyyyyyyyyhhhyyyyyyyyyyyyyhmNNmdddddddddddddddddddddddddddddddddddmNMMMMMMMMMMMMMMMMMNdddddddddddddddddddddddddmmmNNNNNNmmmmmmmNMMMMMMMMMMMMMMMMMMNNNNNNMMNmmmmNmddmmmmmmmmmddmmmNNNmmmmmmmm",
            "yyyyyyyyyyyyyyyyyyyyyyyyyyyyyyhhhddddddmmmmmmdddddddddddddddddddddddddddmmmmmNMMMMMMMMMMMMMMMMMMMNdddddddddddddddddddddddddddddddmmNMNmmmmmNMMMMMMMMMMMMMMMNNNNNmmmNMMNmmNmdddddddmNmddddddmNMNNmmmmmmmm",
            "yyyyyyyyyyyyyyyyyyyyyyhhhhdddddddddddddddddmmdddddddddddddddddddddddhhdNMMMMMMMMMMMMMMMMMMMMMMMMMNdddddddddddddddddddddddddddddddddNMNmmmmmNMMMMMMMMMMMMMNNNNmmmmmmNMNNmmddddddddddddddddddmmmdddddddddd",
            "yyyyyyyyyyyyyyhhhhdddddddddddddmmmmmmmmdddddddddddddddddddddddddmh+:--+mhssmMMMMMMMMMMMMMMMMMMMMMMmdddddddddddddddddddddddddddddddmMMNNNNNNMMMMMMMMMMMMMMNmmmmmmNNmmmddddddddddddddddddddddddddddddddddd",
            "yyyyyyyhhhdddddddddddddddddddddddddddddddddddddddddddddddddddddmd   + s/---+NMMMMMMMMMMMMMMMMMMMMMNddddddddddddddddddddddddddmmmNNMMMMMMMMMMMMMMMMMMMMMMMNmmmmmmmddddddddddddddddddddddddddddddddddddddd",
            "hhhhddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddmddmNmsyhdhdMMMMMNNNNNMNNNNNNNNmmmddddddddddddddddddddddddddy+//yMMMMdssmMMMMNmdNMMMNyymMMmdddddddddddddddddddmddddddddddddddddddddddddd",
            "dddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddmdddmmNNNmmmmmmmmmdddddddddddddddddddddddddddddddddddN /+++yMMMd:--sMMMMd--+NMMm--:NNddddddddddddddddmmdddddddddddddmmddddddddddddd",
            "ddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddmdddmmNNmNh:+smmmmmm+-/mmmmy /mmdddddddddddddddddmmmddddddddddddmmdddmdddddddd",
            "ddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddmdddddddddmshdddddmddddddddddddddddddddddddddmmmmmmmmmdddddddddddddd",
            "dddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddd",
            "dddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddd",
            "dddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddd",
            "dddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddd",
            "dddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddd",
        };

        /// <summary>
        /// アスキーアートを整形済みHTMLとして追記します。
        /// </summary>
        /// <param name="sb">追記先</param>
        private void AppendGodzilla(StringBuilder sb)
        {
            // Opens the preformatted block first so every space and line break in the rows is kept
            // exactly as written. In ordinary HTML flow, runs of spaces collapse to one and line
            // breaks become spaces. That would remove the leading blanks that position each shape
            // and merge all rows into a single line. AppendLine adds Environment.NewLine after the
            // tag, so the HTML source stays one tag per line. If sb is null, this first call
            // throws NullReferenceException before anything is appended.
            sb.AppendLine("<pre>");
            // Sets a 2-point font on everything inside the block so each long row takes only a
            // small part of the width it would need at body-text size. For example, against
            // 12-point text a 2-point row is one sixth as wide and one sixth as tall. Every
            // character is given the same size, so changing this one value scales the whole
            // picture evenly. Single quotes around the style value let the C# string hold the
            // markup without escaped double quotes. HTML parsers drop only a line break that comes
            // directly after the pre start tag. The break appended after this span tag therefore
            // stays in the text as one blank 2-point row above the picture.
            sb.AppendLine("<span style='font-size:2.0pt'>");
            // Walks the array in index order, which is the picture's top-to-bottom order. Element
            // 0 becomes the first row shown and the last element becomes the bottom row.
            // Reordering, inserting or removing an element moves or drops a whole row. Rows are
            // used exactly as stored, so the picture is changed by editing the array alone. An
            // empty array still produces the two opening and two closing tags, with no rows
            // between them.
            foreach (string line in GodzillaArtLines)
            {
                // Appends each row unchanged, followed by Environment.NewLine, which the
                // preformatted block turns into a row break. Columns line up only because pre
                // content renders in a monospace font by default, the span sets no other font
                // family, and every row keeps its leading spaces. No HTML encoding is applied, so
                // a row containing a character that HTML reads as markup, such as < or &, would be
                // parsed instead of shown. The stored rows use only letters, spaces and
                // punctuation such as slashes, dashes, dots, colons, plus signs and backticks.
                // Trailing spaces are appended too but add nothing visible.
                sb.AppendLine(line);
            }
            // Closes the span before the preformatted block, the reverse of the opening order, so
            // the span stays nested inside the block. Closing them the other way round would leave
            // mismatched tags that each browser repairs in its own way. The small font then
            // applies to nothing after this point.
            sb.AppendLine("</span>");
            // Ends the preformatted block so that anything the caller appends to sb afterwards
            // gets normal whitespace handling and the surrounding font size again. This final
            // AppendLine leaves the builder at the start of a new line, so the caller's next
            // content begins on its own line in the HTML source.
            sb.AppendLine("</pre>");
        }
    }
}
