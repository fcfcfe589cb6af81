/*
 * Appends a fixed text-art picture to a caller's StringBuilder as an HTML fragment. It writes an
 * opening pre tag and a span that shrinks the font to 2pt, then 99 hard-coded rows of characters
 * with one AppendLine per row, then the closing span and pre tags in reverse order. The pre
 * element keeps every space and line break, so each row's leading spaces set where its characters
 * sit, and rows stack in call order. Nothing is stored between calls; the only effect is on the
 * builder passed in, after whatever it already holds.
 */
using System.Text;

namespace GalvoRo {
    public partial class ExceptionManager
    {
        /// <summary>
        /// Returns nothing and only mutates sb. If sb is null, the first AppendLine throws
        /// NullReferenceException before anything is written, so that case never leaves a partial
        /// picture behind. Each AppendLine writes its text followed by Environment.NewLine, which
        /// is "\r\n" on Windows and "\n" elsewhere. Both count as line breaks inside pre, so the
        /// output renders the same on either platform.
        /// </summary>
        private void AppendBumblebeeMan(StringBuilder sb) {
            // The pre tag is opened first so HTML keeps whitespace and line breaks literally and,
            // by default, uses a monospace font. Without it, runs of spaces would collapse to one
            // and the rows would flow together into a single paragraph, destroying the alignment.
            // Under the HTML parsing rules, a single newline right after the pre start tag is
            // dropped, so the line break added here does not create an empty line.
            sb.AppendLine("<pre>");
            // Every glyph shrinks to 2 points, which is 1/36 of an inch, so long rows fit on a
            // page. If each character is 0.6 em wide, a 100-character row spans 0.6 × 2 × 100 =
            // 120pt, under two inches; at 12pt the same row would be 720pt, ten inches. The
            // attribute value is single-quoted, so the C# literal needs no escaped double quotes.
            // The newline after this tag falls inside the span and the pre, so it shows as one
            // short blank line above the picture.
            sb.AppendLine("<span style='font-size:2.0pt'>");
// Source indentation outside the quotes has no effect on the output; only the leading spaces
// inside each literal position that row's characters. Each call is one visual line of the picture,
// top to bottom in call order, so reordering, adding or removing a call moves every row below it
// by one line.
sb.AppendLine("                                                                                                                  .-::///////:-.`                                                                       ");
sb.AppendLine("                                                                                                          `:+oydNNNNMMMMMMMMMMNNNNNhy++:`                                                               ");
sb.AppendLine("                                                                                                      ./smNNMMMMMMMMMmmdhhdhhhddmNMMMMMMNNho/-                                                          ");
// Columns line up only because pre renders each character at a fixed width. Inserting or deleting
// a single character inside a row shifts everything to its right on that row by one column against
// the rows above and below.
sb.AppendLine("/::.`                                                                                              :omNMMMMMMMdys/-..`````````````..-/oyhdMMMNmd+:`                                                     ");
sb.AppendLine("MMNNmmhs//.                                                                                     :smMMMMMMNhs:.`                          `..+yhNMMNd+:`:osyys/-                                         ");
sb.AppendLine("MMMMMMMMMMNmh+/.                                                                             .+mMMMMMMNy/.                                     ..+ydMNmMMMMMMMNh-                                       ");
sb.AppendLine("oyhhmNMMMMMMMMMmdo:`                                                                       -smMMMMMMh/.                                            `hMMMMMMMMMMMN-                                      ");
// The rows contain no backslash, double quote, <, > or &, so none of their characters is special
// in a C# regular string literal or in HTML text, and no escaping is needed. A new row with a
// backslash or double quote would need C# escaping. One with <, > or & would need HTML entities,
// or the browser would read it as markup.
sb.AppendLine("   ``--+ydNMMMMMMMMmy:.                                                                  -yNMMMMMNy-                                                MMMMMMMMMMMMMd                                      ");
sb.AppendLine("         `.:ydMMMMMMMMmh:.                                                             .yNMMMMMNy-                                                  NMMMMMMMMMMMMy                                      ");
sb.AppendLine("             `-+dMMMMMMMMmy:                                                         `oNMMMMMMh-                                                    :NMMMMMMMMMMd`                                      ");
sb.AppendLine("                 -odMMMMMMMMh+.                                 `..----:::::::-----.:dMMMMMMm:                                                       -ymMMMMMNd/`                                       ");
sb.AppendLine("                   `:dMMMMMMMMNy-                     `..-:+shhdmmNMMMMMMMMMMMMMMMNmMMMMMMMh`                                                          `:::::-                                          ");
sb.AppendLine("                      :hNMMMMMMMMh-`            `.-/shhmNMMMMMMMMMMNNNmmmmNMNNMdddmmmNNNMMMmhy/-`                                                                                                       ");
sb.AppendLine("                        -hMMMMMMMMMh:`     ../shdNMMMMMMMMMMNNmhyoo++/++hdNmdmM+/////+++ooyNMMMMdy:.                                                                                                    ");
sb.AppendLine("                          :mMMMMMMMMMh:./yhNMMMMMMMMMMMNNmys+/////++yhmNmddmmNh////////////+MNNmmmMNy:`                                                                                                 ");
sb.AppendLine("                            +NMMMMMMMMMMMMMMMMMMMMMMNdso/////++shhmNmmdmmmmmy+//////////////sNmmmNmNNMdyyo:.`                                                                                           ");
sb.AppendLine("                             .yMMMMMMMMMMMMMMMMMNNyo////+oshdmNmmmmmmNmmhso//////////////////+hmmmmmmmdmmmmNmyo.`                                                                                       ");
// Rows are padded with spaces rather than tabs. A tab inside pre advances to the browser's next
// tab stop rather than one column, so a tab in place of spaces would push the rest of its row out
// of line with its neighbours.
sb.AppendLine("                              `NMMMMMMMMMMMMMMNyo/+oyhdNNNNNmmmmmdhyso+//////oy/////////////////osssyhdmmmNmmmmNds.                                                                                     ");
sb.AppendLine("                            `oMMMMMMMMMMMMMNho/ohmNNNNmdysoo///////////////+hNo//////////////////////////+osdmNNmmNy.                                                                                   ");
sb.AppendLine("                           .dMMMMMMMMMMMMmy//yNNNmdyo+///////////////osyyymNs://////////////////oo/////////////shNNNM.                                                                                  ");
sb.AppendLine("                          /MMMMMMMMMMMMdo///mMdy+/////////////+syhdhs++:. ./omhs////////////////sMddhhyyyso+//////odMN                                                                                  ");
sb.AppendLine("                         sMMMMMMMMMMMd+/////o////////////oyddyo/-             `omh+////////////yN-    `-:+oosdddys+:+M+                                                                                 ");
sb.AppendLine("                        hMMMMMMMMMMh+////////////////oymyo-                      /Nh///////////M:               .+sNyoM`                                                                                ");
sb.AppendLine("                       dMMMMMMMMMd+///////////////+hdo-                            hm:////////:M:                   /NMo                                                                                ");
sb.AppendLine("                     +NhyyyhmMMmo///////////////+dy-                                Ny//////+//dd.                   `dMh+                                                                              ");
sb.AppendLine("                   :Nh///////oM////////////////oM:                  sdd:            yd//////////yyhddyo+:`        :.   mdsmo`                                                                           ");
sb.AppendLine("                --sd+////////+Ndhhhy+//////////N/                   dMMo            mh////////////////+syydy+:   hMN`  -M+/smo                                                                          ");
// Trailing spaces at the end of a row are invisible in the rendered page but are still appended,
// so they add to the size of sb without changing the picture. Rows also need not share a length,
// since pre neither pads nor justifies shorter rows.
sb.AppendLine("             /hhyNd/////////hdo//+/sNs/////////M-                   ```            +N//////////////////////+oyhh+--.    Ms///hm.                                                                        ");
sb.AppendLine("           -mh+/md/////////mh///////sN/////////+d+                               `sm+//////////////////////////+shd/`  :M/////sN-                                                                       ");
sb.AppendLine("          /mo//hm////////:md/////////M+//////////yd+.                          .+dy////////////////////////////////shs+do//////sN`                                                                      ");
sb.AppendLine("         :N+///No////////sN/////////+M/////////////syd/:`                  `:+dhs////////////////////////////////////+dh+///////dd                                                                      ");
sb.AppendLine("        `Ns///yN:///////:mh/////////hm://////////////+ohyhs//:-......-://shyhooo///////////////////////////////////////ody///////M-                                                                     ");
sb.AppendLine("        oN////mh////////:No/////////Ns///////////////////++osyyyyyyyyyyso++/ohds/////////////////////////////////////////ymo////:my                                                                     ");
sb.AppendLine("        Ny///:Ms////////:No////////oM/////////////////////////////////++oydhho////////////////////////////////////////////sNo+///yN                                                                     ");
sb.AppendLine("       `M////:Ns/////////o/////////hm://///////////////yyyyyyyyyyyyhhhhhyo+///////////////////////////////////////////////:mNhds+sM                                                                     ");
sb.AppendLine("       /M:////y+//////////////////:Nh//////////////////oooooooooooo++/////////////////////////////////////////////////////:hN:+ydmM`                                                                    ");
sb.AppendLine("       oN:////////////////////////:Ms///////////////////////////////////////////////////////+++o///////////////////////////yN:///+hy+. `                                                                ");
sb.AppendLine("       oN://///////////////////////M+///////////////////////////////////////////////////////dhydds+////////////////////////md//////+sdo`                                                                ");
sb.AppendLine("       oN:////////////////////////+M////////////////////////////////////////////////////////////+sdho+////////////////////yN//////////shs+/--..`                                                        ");
// The calls run in sequence with no check or branch. If one fails partway, for example with an
// OutOfMemoryException while the builder grows its buffer, sb keeps the opening pre and span tags
// and the rows appended so far, with no closing tags.
sb.AppendLine(".````` oN:////////////////////////oM://////////////////////////////////////////////////////////////oydhs+//////////////+sdh+///////////+Mmdmmmddyys+:..`                                                ");
sb.AppendLine("mddhhyydNyyyso++//////////////////oM://///////////////////////////////////////////////////////////////osddhyso+++++osyhdy+/////////////:mNhddhdhdddmmmmdyyo:..`                                         ");
sb.AppendLine("hdhhhddddddmdmmNmhho+/////////////oM://///////////////////////////////////////////////////////////////////+osyyyyyysso+/////////////////Nmhddddddddhhdhhddmmmmhys:.`                                    ");
sb.AppendLine("ddddddddddddddhhhddmNhs///////////+M+//////////////////////+/+++oossssyyyyyysysso+////////////////////////////////////////////////////+mNhdhdddhdddddddddddddhhddmNmhs+``                               ");
sb.AppendLine("dddddddddddddddddhddhdmNy//////////Mo///////////////+oyyhhdysso+++++//::::::::/++oyhdyyyso+////////////////////////////////////////+sdNmhhhddhdhdddddddddhhdhhdhhdhdhdmmNys/``                          ");
sb.AppendLine("ddddddddddddddddhddhddhdmNo///////:Ns////////////oydy+:.        ``.`                  .:/++oyhhdhyyyyysssooo+o+o+o+o+ooossyyyhyhhdmmmdhddddhddhdddddddddhddhddhdddddddhdhddmNms+``                      ");
sb.AppendLine("ddddddddddddddddddddddddhdMy///////dm://///////smo- `+:`     `.ohMMms+-``````.:shh/`           ``::.-:://++++ohNysssyssyssooMmddddhdhdddddddddddddddddddhddddhddddhdhddddhddhhdmmms-`                   ");
sb.AppendLine("dddddddddddddddddddddddddddMy//////hm////////+NN//+sMMMMmddddMMMMMMMMMMMMMMMMMMMMMMMho+::::/oshNdyydhoo/:::+smy////////////mNhdhddddddddddddddddddddddddddddddddddddddddddddddddhddmmo                  ");
// Long runs of one character are stored literally, one character per column. Changing the length
// of a run changes the row's width and moves everything after the run on that row.
sb.AppendLine("ddddddddddddddddddddddddddhdMo/////hN://////oMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMNo//////+sMdss+////////////sMmhdhddddddddddddddddddddddddddddddddddddddddddddddddddhdhhmNs.               ");
sb.AppendLine("dddddddddddddddddddddddddhdhNN:////mh///////MMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMM+////////:Ms/////////////sNNdddhddddddddddddddddddddddddddddddddddddddddddddddddddhhdhddhdNy`             ");
sb.AppendLine("dddddddddddddddddddddddddhdhhMo////Mo//////sMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMM://///////oNy+////////oyNmdddddhddddddddddddddddddddddddddddddddddddddddddddddddddddddhhddhmMo            ");
sb.AppendLine("dddddddddddddddddddddddddddhhMh///dm///////oMMMMMMMMMMMMMMMMMMMMMMMMNNNNNNNMMMMMMMMMMMMMMMMMMMd://////////sydddhoshNmmhdddddddhdhddhhddhdddddddddddddddddddddddddddddddddddddddddddddddddhhNm.          ");
// Each row must stay on a single source line because these are regular literals. Splitting a row
// would need concatenation. A verbatim literal spanning two source lines would carry its own line
// break into the output and render as an extra row.
sb.AppendLine("dddddddddddddddddddddddddhddhmm:+NMN+///////NMMNmmddhhhhhhhdmNNNNddhhyyyyyyhddmNMMMMMMMMMMMMMMMmo//////////////+hMmNmmdhhdhddddddddhdddhdddddddddddddddddddddddddddddddddddddddddddddddddddhmN-         ");
sb.AppendLine("dddddddddddddddddddddddddhddhmNhMMMMNs//////+mNhyyyyyyyyyyyyyhdmhyyyyyyyhhhhhdddNMNNmmmmdddddddddo//////////////:M+`-+shNmmddhddddddhhhddddddddddddddddddddddddddddddddddddddddddddddddddddhhmN.        ");
sb.AppendLine("dddddddddddddddddddddddddhdhhNMMMMMMMMh///////shmdhhhyyyyyyyhhhhhdddmddhhyyysoo+++//////////////////////////////hm`    ``.+shNmddhhdddddddddddddddddddddddddddddddddddddddddddddddddddddhddddhNd        ");
sb.AppendLine("hdddddddddhddhdhdhdddhhddddmMMMMMMMMMMMmo///////+oyyhhhhhhhhhyyyss++++///////////////////////////////////////+sms`          `.:syNmmddhdddhdddhdddddddddddddddddddddddddddddddddddddddddddhddhdM-       ");
sb.AppendLine("dddhddddddddhdhdddmmNmhyyMMMMMMMMMMMMMMMMh+/////////////////////////////////////////////////////////////////omo.                 .-shNmddhhdddddddddddddddddddddddddddddddddddddddddddddhdhdhdhMo       ");
sb.AppendLine("dhdddddhhhdmmNmhys/..``  .odMMMMMMMMMMMMMMNy+//////////////////////////////////////////////////////////////om-                      `.:yhNmdhhddddddddddddddddddddddddddddddddddddddddddhdddddhMo       ");
// Each call appends its row plus a newline. The total added to sb is the text of the 99 rows and
// four tag lines plus one newline per call, and StringBuilder enlarges its capacity as needed
// while these appends run.
sb.AppendLine("hddhdddmNhyo:-.`           `+mMMMMMMMMMMMMMMNy+///////////////////////////////////////////////////////////yM-                           `-oNNmddddddddddddddddddddddddddddddddddddddddddddddhdhM/       ");
sb.AppendLine("hdmmNNmmNs:                  .yMMMMMMMMMMMMMMMNho///////////////////////////////////////////////////////+dMM+                           -odmdmNNddhddddddddddddddddddddddddddddddddddddddhdddhdM`       ");
sb.AppendLine("NNmdddhhddNh+-                 sMMMMMMMMMMMMMMMMMmyo//////////////////////////////////////////////////+hNMMMN                        -/hmdddddddddddddhddddddddddddddddddddddddddddddddddddddhMy        ");
sb.AppendLine("dhhhdhdddhhddmh/.               mMMMMMMMMMMMMMMMMMMNmyo+////////////////////////////////////////////odNMMMMMM+..`                `:ohmddhhddhddddhddddddddddddddddddddddddddddddddddddddddhdhmN`        ");
sb.AppendLine("hdddhddddddddhdmmh/:++osyyssssyhmMMMMMMMMMMMMMMMMMMMMMMNmhso++//////////////////////////////////+ohmMMMMMMMMMMyyyssyo+--.     .:yhmddhhdddddddddhddhddhddddddddddddddddddddddddddddddddddhdhmN.         ");
sb.AppendLine("hdhdddhdddhdhdhdddmNMho/::::/yhyhMMMMMMMMMMMMMMMMMMMMMMMMMMMNmmddhyso+++++//////////////++++oyhmNMMMMMMMMMMMMMh.--::++oyysy/ohmmdhhdddddddhdddhddhddddddddddddddddddddddddddddddhddddhddhdhdN-          ");
sb.AppendLine("ddddddddddddddddhdhhddNdy/yyy+:.dMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMNNmmdddddddddddddmmNMMMMMMMMMMMMMMMMMMMMo-:---::+sdNmddhdddddddddddddddddddddddddddddddddddddddddddddddddhddhddhdhdmm.           ");
sb.AppendLine("ddddddddddddddddddhhdhhddmNh+:-/MMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMN::/oydmmddhhddhddddddddddddddddddddddddddddddddddddddddddddddddddhddddhddNh`            ");
sb.AppendLine("dddddddddddddddddddddddddhddmNhmMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMmmNmdddhddddhddhdddddddddddddddddddddddddddddddddddddddddddddddddhdddhhmm+              ");
sb.AppendLine("ddddddddddddddddddddddddhddddhddmNMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMmhhdddddddddddddddddddddddddddddddddddddddddddddddddddddddhdhddhddhddNy.               ");
// The picture's height is set by the number of calls, not by the characters in them. With a line
// height of 1.2 em at 2pt, each row takes 2.4pt, so the 99 rows occupy 99 × 2.4 = 237.6pt, about
// 3.3 inches, not counting the blank line above them.
sb.AppendLine("dddddddddddddddddddddddddddhhddddhdmNMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMmhdddddddddddddddddddddddddddddddddddddddddddddddddddddhdhhdddhhhdNm:                 ");
sb.AppendLine("ddddddddddddddddddddddddddddddddddhdhdNMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMNNddhdddddddddddddddddddddddddddddddddddddddddddddddddhddhdhddhdmN+                   ");
sb.AppendLine("dddddddddddddddddddddddddddddddddhddddhdNMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMNy/.oNddddddddddddddddddddddddddddddddddddddddddddddddddddhddhdhhmN+                     ");
sb.AppendLine("ddddddddddddddddddddddddddddddddhddhddhdhmMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMNms+-----:hNdhdhddddddddddddddddddddddddddddddddddddddhddddddhdddhhmN+                       ");
sb.AppendLine("ddddddddddddddddddddddddddddddddddddddddhddMhhdmNNNMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMNNdyo+------:----+NmhddddddddddddddddddddddddddddddddddddddhddddhddddhdmN+                         ");
sb.AppendLine("ddddddddddddddddddddddddddddddddddddddddddhmm.----://+ooossyhhddmmNNMMMMMMMMMMMMMMMMMMMMMMMNmddhyoo+:----------------:--sNdhddddddddddddddddddddddddddddddddddddddhdddddhdNd/                           ");
sb.AppendLine("dddddddddddddddddddddddddddddddddddddddddhdhM+--------------------------:::::::::::::::---.------------------------------:mNhddddddddddddddddddddddddddddddddddddhdhddhmMo-                             ");
sb.AppendLine("ddddddddddddddddddddddddddddddddddddddddddhhmm.---------------------------------------------:-----------------------------.yNdhdddddhdddddddddddddddddddddddhdhddhhhdNmshd+                             ");
sb.AppendLine("dddddddddddddddddddddddddddddddddddddddddddhdM.--------------------------------------------------------------------------:--/NmhddhdddddddddddddddddddddddhddddhhdmNy/----sds:                          ");
sb.AppendLine("dddddddddddddddddddddddddddddddddddddddddddhdM.-------------------------------------------------------------------------:-----hNdhddhdhddddddddddddddddddddddhdmNh+---:--:--/ym+                        ");
sb.AppendLine("dddddddddddddddddddddddddddddddddddddddddddhmN.--------------------------------------------------------------------------------sMdhdddhddddddddddddddddddhhdmNy+--:--::--:-:---sNo-                     ");
sb.AppendLine("dhddddddddddddddddddddddddddddddddddddddhdhhNy----------------------------------------------------------------------------------/NmhdddddddddhddddddddhddmNy+:--:-:-:--::-:--+hhs+hh/                   ");
sb.AppendLine("dddddddddddddddddddddddddddddddddddddddddhhmN:--------------------------------------------------------------------------:----/+ymMMmddddhdhddhdddhdhdmNdy+ms---:-:-:--:---+hhy/----/ym/                 ");
sb.AppendLine("hddhdddddddddddddddddddddddddddddddddddddddMo--------------------------------------------------------------------------:/+ydmNMMMMMMNhdddddddhdhdmmmho::---hd/-:-:--:--+yhy/:--:-:---:yd/`              ");
sb.AppendLine("ddddddddddddddddddddddddddddddddddddddddhdMo--------------------------------------------------------------------://+shmNNMMMMMMMMMMMMNhdhdhhdmmNhy/:----:-:-+ms-:--:+hhy/---::-::-::-:-:sh/`            ");
sb.AppendLine("mmddhhhdddddhdddddddddddddddddddddhddddhmMmoo++/::-----------------------------------------------------::/++oyhmmNMMMMMMMMMMMMMMMMMMMMNdddmmhy+:--:-:----:-:-:hd:+yhy/:--:-::--------:---:sd+`          ");
sb.AppendLine("/yhdNdddhhhddddddddhhdddhdddddddhdhddhdNMMMMMMMNmmmddhhyso++++///::::::---------------::::///+++ossyhddmNNMMMMMMMMMMMMMMMMMMMMMMMMMMMMMNdhm/----:--:-::-:-::--+mmN/:---::----------:-::-:--:sd/         ");
sb.AppendLine(":--:/oyhdNmddhhddhhdddhdddddddddddhdmNMMMMMMMMMMMMMMMMMMMMMMMMNNNNmmmmmmmmmmmmmmmmmmmmmmmNNNNMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMm-sm:-:::--:-:-:--:+yhy/:dd:----:--------:-:------:+ydhd:       ");
sb.AppendLine("::--:---:/dNdmmddddhhddhddhdhhdddmNMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMm-om+--:--::--:/yyy/:----odo-:::---------:-----/yhy/:-/dh-     ");
sb.AppendLine("-::::--:ohs/-/+sdNNmmmddmddmmNNNMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMd-/ms-:-:-:+yhy/:-:-::---:dd:----:----:-:--/shh/:--:---+ds.   ");
// Each row is written whole by one AppendLine, so the builder receives it unbroken. Text inside
// pre does not wrap by default, so a viewer narrower than a row overflows horizontally instead of
// folding the row onto a second line.
sb.AppendLine("-----:sho:-:--:-hMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMh.:my-:/yyy+---:---:-:-:--om+---:------/oyh+:--:----::--sd/  ");
sb.AppendLine("o--/ydo:---:-:-sMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMy.:dddy+:---:-----:::::---:dh:-----:ohho:--::--::--:-:--:hh.");
sb.AppendLine("hhhm+:--::--:-:MMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMhhysm/---:---::---:---:-:--om+-:ohdo:--:--:::------:--:--+d");
sb.AppendLine("hdN+--:----:--dMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMM---+No-:---:----:-----:----/Nhmo/--::--:---:--:--::::----:");
sb.AppendLine("+-:dh:--::-:-/MMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMd.--:Ny-----:-------:---:/ydsod+--:-::--::--:-:-:--:-----:");
sb.AppendLine("-:--sm+--:-:-dMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMNs:---hd---:--:-:::--::yhy+---:mh:-:--::-:-:--:-::-:--::oy");
sb.AppendLine(":--:-:dh:---:MMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMNmyo:ohyo:-ym:---::----:shho---:-:--sm+--:-::-:----::--:/yhho:");
sb.AppendLine("-:-:-:-oNo--yMNMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMNmyo/------:omy/oN+-:-:-:oydo:--:--:--:--:my:----::--:--:+ydy+---:");
sb.AppendLine("--::----:hd-Ns/oymNNMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMNNhs+:-------------+yhsNs--+yms:--:--::::-----:-sm/--::--::oyms/---:--:");
sb.AppendLine("-:--------+NM:-----:+shmNMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMNNmho+:--------------------:yNMdms/--:-:-:-:--------:--:mh---/sdho:-:--:-::--");
sb.AppendLine("-----::-:--oN.:----------:+oydmMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMNdho+/-----------------------------yMh---:-:--:----------::-:-yNsmy+----:-:-::--:-");
// This is the last picture row and is followed immediately by the closing tags. New rows belong
// above this point and inside the span; otherwise they would render at the default font size and
// not line up with the rest.
sb.AppendLine("-:----:-:--dd.------------------:/+oshhmNMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMNmdyso+/--------------------------------------yN/-:--:---:--------:::ohhody-----:--:::--:--");
            // The span is closed before the pre so the elements nest in the order they were
            // opened, pre then span. Dropping either closing line would leave the 2pt size or the
            // preformatted mode in force for anything the caller appends to sb afterwards. The
            // newline written before this tag ends the last row.
            sb.AppendLine("</span>");
            // Closing pre ends whitespace preservation, so text appended after this method returns
            // is laid out normally again. The line break added here starts the caller's next
            // content on a new line in the builder, though outside pre HTML treats it as ordinary
            // whitespace.
            sb.AppendLine("</pre>");
        }

    }
}
