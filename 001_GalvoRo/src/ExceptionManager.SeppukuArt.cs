/*
 * Writes a fixed block of text art into an HTML error report that a caller is building in a
 * StringBuilder. The one method opens a preformatted element, opens a span that shrinks its text
 * to a two-point font, and appends each art row as its own line. It then closes the span and the
 * preformatted element in the reverse order. It reads and writes no fields, so its only effect is
 * on the builder it is given, and its output is the same on every call.
 */
using System.Collections.Concurrent;
using System.Text;
using System.Text.Json;

namespace GalvoRo
{
    public partial class ExceptionManager 
    {
        #region go hara kiri
        /// <summary>
        /// Precondition: sb must not be null. If it is, the first append throws a
        /// NullReferenceException before anything is written, so the caller's report is left
        /// untouched. With no access modifier the method is private, so only ExceptionManager code
        /// can call it. Although it is an instance method, it uses no instance state. It makes
        /// exactly 161 appends: two opening tags, 157 art rows and two closing tags, each followed
        /// by Environment.NewLine. The caller decides where the block lands in its report by when
        /// it calls this.
        /// </summary>
        void AppendSeppuku(StringBuilder sb)
        {
            // The pre element makes the browser keep every space and line break, and the art
            // depends on both. Outside pre, runs of spaces collapse to one and the rows would flow
            // together into a single wrapped paragraph. Browsers also render pre content in a
            // monospace font by default, so each character takes the same width and the columns
            // line up. HTML parsers drop a single newline that comes right after the pre start
            // tag, so the line break AppendLine adds here produces no blank row.
            sb.AppendLine("<pre>");
            // The span opens after pre and closes before it, which keeps the two elements properly
            // nested. The attribute value is in single quotes, so the C# literal needs no escaped
            // double quotes. The 2.0pt size is what lets the very wide rows fit on a page. With
            // monospace glyphs narrower than one em, a row of about three hundred characters takes
            // under 600 points here, against more than two thousand at a usual twelve points. The
            // newline after this tag is kept, unlike the one after pre, and renders as one empty
            // two-point row above the art.
            sb.AppendLine("<span style='font-size:2.0pt'>");
            // Each art row is a regular string literal, not a verbatim one. No row contains a
            // backslash or a double quote, so every character is emitted exactly as written.
            // Adding either character would need C# escaping. An unescaped backslash would start
            // an escape sequence instead of printing, and an unescaped double quote would end the
            // literal.
            sb.AppendLine("                                                                                                                                                          `-+.                                                                                                                                              ");
            // Rows are appended without HTML encoding. This works only because the art contains no
            // angle brackets and no ampersands. A '<' or '&' added to a row would be read by the
            // browser as the start of a tag or an entity, and could hide or garble the rest of the
            // block. Any new character must either need no encoding or be written as an entity.
            sb.AppendLine("                                                                                                                                                         /yhh-                                                                                                                                              ");
            // Leading spaces set each row's horizontal position, counted in character cells from
            // the left edge of the pre block. Adding or removing even one leading space shifts
            // that row by one cell against its neighbours. That misaligns every vertical run of
            // characters that crosses the row.
            sb.AppendLine("                                                                                                                                                       `ohdhs`                                                                                                                                              ");
            sb.AppendLine("                                                                                                                                                      `/ohhho                                                                                                                                               ");
            // Rows also carry trailing spaces, and inside pre those spaces are kept. The longest
            // row therefore sets the width of the whole block. Lengthening the padding of the
            // longest row can widen the rendered report and add horizontal scrolling, even though
            // nothing visible changes.
            sb.AppendLine("                                                                                                                                                     `+oohhh:                                                                                                                                               ");
            sb.AppendLine("                                                                                                                                                     /ooohhy`                                                                                                                                               ");
            sb.AppendLine("                                                                                                                                                    :oooyhho                                                                                                                                                ");
            // The picture comes from how much ink each glyph puts down, not from colour, so it
            // depends on the font in use. The span sets only the size; the font family comes from
            // the page's styling of pre. If a stylesheet gives pre a proportional font, characters
            // take unequal widths and the rows drift out of alignment.
            sb.AppendLine("                                                                                                                                                    +ooyhhh:                                                                                                                                                ");
            sb.AppendLine("                                                                                                                                                   .ooshhhh.                                                                                                                                                ");
            sb.AppendLine("                                                                                                                                                   /ooyhhhy`                                                                                                                                                ");
            sb.AppendLine("                                                                                                                                                  `oooshhho                                                                                                                                                 ");
            sb.AppendLine("                                                                                                                                                  .oooohhh/                                                                                                                                                 ");
            // To change a row safely, replace characters one for one so the row keeps its length.
            // Inserting or deleting characters moves everything to the right of the edit along
            // that row only. The rows above and below stay where they were, so the row no longer
            // lines up with them.
            sb.AppendLine("                                                                                                                                                  .oooshhh:                                                                                                                                                 ");
            sb.AppendLine("                                                                                                                                                  /oosdhhy`                                                                                                                                                 ");
            sb.AppendLine("                                                                                                                                                 `ooohhhho                                                                                                                                                  ");
            sb.AppendLine("                                                                                                                                                 -ooyhhdd/                                                                                                                                                  ");
            sb.AppendLine("                                                                                                                                                 :oosdddd-                                                                                                                                                  ");
            // Backticks have no special meaning in either a C# string literal or HTML text. They
            // are emitted and displayed as ordinary characters, like the dots and letters around
            // them.
            sb.AppendLine("                                                                                                                                                 +ooohddh`                                                                                                                                                  ");
            sb.AppendLine("                                                                                                                                                `oooshdhy`                                                                                                                                                  ");
            sb.AppendLine("                                                                                                                                                 oooyhhho                                                                                                                                                   ");
            sb.AppendLine("                                                                                                                                                .ooyhhhh:                                                                                                                                                   ");
            sb.AppendLine("                                                                                                                                                :ooyhhhh:                                                                                                                                                   ");
            sb.AppendLine("                                                                                                                                                /ooohdhh.                                                                                                                                                   ");
            // From this row on, a second run of characters starts further to the right on the same
            // lines as the first. Both runs share each string, so the spaces between them fix
            // their distance apart. Shortening that gap in one row but not the others moves only
            // that row's right-hand part to the left.
            sb.AppendLine("                                                                                                                                               `oooohhhh`                                    .:oydmmmmdhhyo+-                                                                                               ");
            sb.AppendLine("                                                                                                                                                +ooyhhhh`                                  /hNMMMMMMMMMMMMMMMms-                                                                                            ");
            sb.AppendLine("                                                                                                                                               `ooohhhhy`                                 /NMMMMMMMMMMMMMMMMMMNNd/`                                                                                         ");
            sb.AppendLine("                                                                                                                                               -ooyhhhho                                  yNMMMMMNMNMMMMNMMMMNMNMNm:                                                                                        ");
            // Every character in these rows is plain ASCII. When the report is saved or sent as
            // UTF-8, each character therefore takes exactly one byte.
            sb.AppendLine("                                                                                                                                               :oohhhhh+                                  -s+//:-........----::++shh.                                                                                       ");
            sb.AppendLine("                                                                                                                                               /oohhhhh/                              ````..`````````````````.```....`                                                                                      ");
            sb.AppendLine("                                                                                                                                               oooshhhh:                            ```..```````````````````...```````````````                                                                              ");
            sb.AppendLine("                                                                                                                                               sooohhhh-                          `````````````````````````````````````.:hmmmmdhs+-`                                                                        ");
            sb.AppendLine("                                                                                                                                               oooshhhh.                      .:.``````````````````````````.```````````oNMMMMMMMMNNm/                                                                       ");
            // Size, worked through: 157 rows of roughly three hundred characters each add about
            // 47,000 characters, plus the four tags and 161 newlines. As UTF-16 in the builder's
            // memory that is close to 94 KB. StringBuilder enlarges its storage as needed, so the
            // result does not depend on the builder's starting capacity; only the number of times
            // it grows does.
            sb.AppendLine("                                                                                                                                               ssoshhhh.                   `-yd/..``````````````````.`````````````````.mNMMMMMMMMMMMNy`                                                                     ");
            sb.AppendLine("                                                                                                                                              .ooohhhdh`                  .hNN+.``````````````````````````````````````/NMMMMMMMMMMMMMMs                                                                     ");
            sb.AppendLine("                                                                                                                                              .ooshhdhs                  :mMMy.````````.``````````````````````````````oMMMMMMMMMMMMMMMN/                                                                    ");
            sb.AppendLine("                                                                                                                                              -oosdhhhs                 `dMMM:``````.`````````````````````````````````/NNMMMMMMMMMMMMMMd                                                                    ");
            sb.AppendLine("                                                                                                                                              -ooohhhhs                 +MNNN.```....`````````````````````````````````:NMMMMMMMMMMMMMMMN`                                                                   ");
            // Each literal is a compile-time constant, and the runtime interns it. Repeated calls
            // reuse the same string objects, so the only new memory each call needs is the
            // builder's own growth.
            sb.AppendLine("                                                                                                                                              -oooyhhho                 yMMMd````.````````````````````````````````````-NNMMMMMMMMMMMMMNM/                                                                   ");
            sb.AppendLine("                                                                                                                                              -ooohhhho                 yMMMs`..``..``..```````````````--:.`````````.`/MMMMMMMMMMMMMMMMM+                                                                   ");
            sb.AppendLine("                                                                                                                                              /ooshhhh/                 oMMMy`.```.`:yhy-````````````-omNm:`.```````..+MMMMMMMMMMMMMMMMN:                                                                   ");
            sb.AppendLine("                                                                                                                                              /ooyhhhho                 :NNMo....```/dNMms:````````.+mMMd+..````````..+MMMMMMMMMMMMNMMNs                                                                    ");
            sb.AppendLine("                                                                                                                                              :+ohhhhh/                  :dM+.......`./yNMNy``.```.dNNd/.```````......-mMMMMMMMMMNMMNds`                                                                    ");
            // AppendLine ends each row with Environment.NewLine, which is CRLF on Windows and LF
            // elsewhere. Inside pre, browsers treat either one as a single line break. The
            // rendered rows are the same on any host, even though the raw HTML differs in length
            // by one character per line.
            sb.AppendLine("                                                                                                                                              /ooyhhhh/                   -h/...........:yh+`.````.os:.`````.........../mNMMMMMMMNms/....`                                                                  ");
            sb.AppendLine("                                                                                                                                              +ooshhhh/                     .........-+/:`````````````.+o/`.............:+shdmdds/--......`                                                                 ");
            sb.AppendLine("                                                                                                                                              /ooohhhho                     ........`yMMN`````````````sMMN-..............--.--...-.----...`                                                                 ");
            sb.AppendLine("                                                                                                                                             `+ooshhhh+                     .........+yhs````````````.-sys..`...........--------.-----..--.                                                                 ");
            sb.AppendLine("                                                                                                                                              /ooyhhhh/                     ..........````````````````````...............--------------.-..                                                                 ");
            // The builder keeps text in the order it is appended. The order of these calls is
            // therefore the top-to-bottom order of the picture. Swapping two calls swaps those two
            // rows in the output, and nothing else changes.
            sb.AppendLine("                                                                                                                                              /oodddhho                     .-..........````````````````````............-----------------.`                                                                 ");
            sb.AppendLine("                                                                                                                                              :oohhdhhs                     ..-.........````..``````````````............---.-..---------..`                                                                 ");
            sb.AppendLine("                                                                                                                                              /ooshhhdo                     `--..........``.ss:`````````..`...``..........---...----.-.``                                                                   ");
            sb.AppendLine("                                                                                                                                              /oooshhhy                     `..............-:/-````````..``````............--...`````                                                                       ");
            sb.AppendLine("                                                                                                                                              -ooooyhhy                      ............````````````````````````..............`                                                                            ");
            // Nothing here reads the exception, the report or any other input. The block is
            // identical whichever error is being reported and carries no diagnostic data. Removing
            // or shortening it changes only how the report looks, not what it says.
            sb.AppendLine("                                                                                                                                              :+oooyhhy                      `..........`````````````````````````..............                                                                             ");
            sb.AppendLine("                                                                                                                                              .ssoohhhy`                      `.......``````````````````````````..............`                                                                             ");
            sb.AppendLine("                                                                                                                                              .ooohhhhy`                       `....`````..```....-....````````````````......`                                                                              ");
            sb.AppendLine("                                                                                                                                              .ooohhhhy`                         ```````````-ssyyyyyyyyso.```````````````.``                                                                                ");
            sb.AppendLine("                                                                                                                                              `ooohhhhh:                          ```````.``.:---------::`````````````````                                                                                  ");
            // The span is an inline element, so its size applies both to the glyphs and to the
            // height of each line it contains. All rows inside it shrink together, including rows
            // that are only spaces.
            sb.AppendLine("                                                                                                                                               oooshhhh:                            ```..`````..```````````````````.-...-.```                                                                               ");
            sb.AppendLine("                                                                                                                                               +oooyhhd:                                ````....``````````.`..-/+oyds`.`````.`                                                                              ");
            sb.AppendLine("                                                                                                                                               +oooyhhh/                                `..`..+++++:.....-:ymmmmmNms.``     `.`                                                                             ");
            sb.AppendLine("                                                                                                                                               :oooshhho                               ``` ```dNNNNd+-:::+mNNNNNNNs..`     `.-yy:                                                                           ");
            sb.AppendLine("                                                                                                                                               -oooshhdy                               ``  ``-MNNNNmmy:-sNNNNNNNNs..      ..:dNNmh/                                                                         ");
            // Line height, worked through: with a typical normal line height of about 1.2 times
            // the font size, each row is near 2.4 points tall. The 157 rows plus the empty row
            // after the span tag come to roughly 380 points of height.
            sb.AppendLine("                                                                                                                                               `ooshhhhh`                            ````  ``sNNNNmNNNhhNNNNNNNNy.``     `./dNNNNNmy.                                                                       ");
            sb.AppendLine("                                                                                                                                               `+oshhhhh.                            /`.  ``.dNNNNNNNNNMMNNNNNNh..`    `.`smNNNNNNNNh-                                                                      ");
            sb.AppendLine("                                                                                                                                               `ooohhhhh.                           o:``  ``:NNNNNNNNNMNNNNNNNm/.`     ``omNNNNNNNNNNm-                                                                     ");
            sb.AppendLine("                                                                                                                                                +ooshhhh:                          .m.`   ../NNNNMMNNMMNNNNNNNo..     ..oNNNNNNNNNNNNNd:                                                                    ");
            sb.AppendLine("                                                                                                                                                /oooyhhh+`..``.`                   oh.`   ``oNNNNNMMNNNNNNNNNm-.`    ..+mNNNNNNNNNNNNNNm-                                                                   ");
            // The only exceptions possible here are the builder's own. If an append would take the
            // builder past its MaxCapacity, an ArgumentOutOfRangeException is thrown partway
            // through the block. The opening tags and some rows then stay in the report without
            // their closing tags.
            sb.AppendLine("                                                                                                                                       ..--:+sssyddmmNNNNdmmddmds                 .dy`.   `.hNNNNNNMNNNNNNNNNy`.    ``.dNNNNNNNNNNNNNNNNh.                                                                  ");
            sb.AppendLine("                                                                                                                                      +mNMMMMMMMMMMMMMMMMNmddNMMd`                +Nh`.  `..mNNNNMMNNNNNNNNNMs`.    .`oNNNNNNNNNNNNNNNNNNy                                                                  ");
            sb.AppendLine("                                                                                                                                      +NNMMMMMmyssooosos+-.`./+/.                 hNh`.  `..mNNNMMNNNNNNNNNMN:.`    .`yNNNNNNNNNNNNNNNmNNN:                                                                 ");
            sb.AppendLine("                                                                                                                                       -::/:/+-``.`````.:-.``.`                   yNm`.  ``-NNNMMNNNNNNNNNNNN/.`   `.-mNNNNNNNNNNNNNNNNNNNy                                                                 ");
            // Rows in this stretch start with fewer leading spaces because characters now begin
            // further to the left. No common indent has been trimmed from the art, so every row
            // carries its full left padding as literal spaces.
            sb.AppendLine("                                                                                   `.-+oyyso:.`                                             ````.......-::-`````                  yNd`.  ``-NNNMNNNNNNNNNMNNN+..   ``:mNNNNNNNNNNNNNNNNNNNd`                                                                ");
            sb.AppendLine("                                                                                 `/hmNMMMMMMMNh:`                                           `.``.::::::://:.`````             `--:mNm.`  `.-MMMNNNNNNNNNMMNNNo``   ``+NNNNNNNNNNNNNNNNNNNNN-                                                                ");
            sb.AppendLine("                                                                                `yNNmmmmddmmmmNmy.                                         `..``......-:://-..--.````````````-dNNNNNm.`` `.-NMNNNNNNNNMNNNNNN+`.   ``+NNNNNNNNNNNNNNNNNNNNN:                                                                ");
            // StringBuilder is not thread-safe. If another thread appended to the same builder
            // during this call, its text could land between art rows and break the preformatted
            // block. The caller must have sole use of the builder until the method returns.
            sb.AppendLine("                                                                             ```-/::-..```....---:````                                     `..```......--:::://:-....`.......:NNNNNNN+`` `..NNNNNNNNMMMNNNNNNdoooossshNNNNNNNNNNNNNNNNNNNNN+                                                                ");
            sb.AppendLine("                                                                          ```````````````````````````````                                  ``.....------://::::--..-----------dNNNNNNs`..:/oNNNNNMNMMMNNMMMMMMNNMNNNNNNNNNNNNNNNNNNNNNNNNNNo                                                                ");
            sb.AppendLine("                                                                      `````````````````````````````````````                                ``..---------::::::::--------------yNNNNNNMmNNMMNMMMNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNN+                                                                ");
            // Because the size is given in points, browser zoom scales it. Someone viewing the
            // report can zoom in to read the individual glyphs, or zoom out to see the whole block
            // at once.
            sb.AppendLine("                                                                    ```.```````````````````````````.```````````                              `.://::/:::/:-...-:/:::::::::::::smNmNNNNNNNNNNNNNNmNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNN:                                                                ");
            sb.AppendLine("                                                               `..```..`````````````````````..`````````````...``.`                            `....`......`````-:::::----------//::dNNNNNNNNNNNNNNmNNNmNNNNNNNNNNNNNNNNNNNNNNNmNNNNNNNNNNNm.                                                                ");
            sb.AppendLine("                                                           `:+ymm:`````````````````````..`.`......``````````````:mmdo-                       ```````````````````..`````.```````````.NNNNNNNNNNNNNNNNNmmmNNNNNNNNNNNNNNNNNNNmNNmNNNNNNNNNNNd                                                                 ");
            sb.AppendLine("                                                          -dNMMh-``````.````.`````````````````````.`````````````.-dMMNh-                    ````````````````````````````````````.`.`hNNNNNNNNNNNNNNNNmNmNNNNNNNNNNNNNNmNNmmmmNNNNNNNNNNNNNy                                                                 ");
            sb.AppendLine("                                                         oNMMMm-..``````````````````````````````````````````````.`:NMMMNo`                   ```````````````.```````````````````````-NNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNN-                                                                 ");
            // Each row is its own call rather than part of one long joined literal, so a row can
            // be changed, removed or inserted on its own. Removing a row shortens the picture by
            // one two-point line and moves everything below it up by that amount.
            sb.AppendLine("                                                        sNMMMMo`.```.````````````````.`````.```````````..````````..oMMMMMy                   ``.`````.`````````````````````````````.`yNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNy                                                                  ");
            sb.AppendLine("                                                       oNMMMMm.````````````.`````````.``````````````..`..`.````````-mMMMMN/                  `````````````````.`````````````.````````-mNNNNNNNNNNNNNNNNNNNNNNNNmNNNNmmNNNNNNNNNNNNNNNNNNN:                                                                  ");
            sb.AppendLine("                                                      `mMMMMMs``.`````.`````````````````````````````````````````````sMMMMMd`                  `````````````````````````````````````.``sNNNNNNNNNNNNNNNNNNmmNNNNNNNNNNNNmNNNNNNNNNNNNNNNNy``                                                                 ");
            sb.AppendLine("                                                      :NMMMMM+.....`````````.```````````````````..```````````````.``:NMMMMN.                  ````````````````````````````````````````.dNNNNNNNNNNNNNNNmNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNm-.``                                                                ");
            sb.AppendLine("                                                      -NMMMMN......`````..``.``..``.````````````````````````````.``..NMMMMM-                  ```````````````````````````````````````.`:mNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNN/ `.`                                                                ");
            // The output only makes sense when the report is rendered as HTML. Shown as plain
            // text, the tags appear literally, the two-point size is never applied, and each row
            // stays about three hundred characters wide.
            sb.AppendLine("                                                      `dMMMMm...........````````````````````````````````````.........dMMMMN-                    ````````````````````````````````````````:mNNNNNNNNNNmNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNo   ``                                                                ");
            sb.AppendLine("                                                       /MMMMy..............``.....`````````````````.``````...........yMMMMm`                       `:--..-:/s`   ``````      `````/syyyhhmNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNd.````                                                                 ");
            sb.AppendLine("                                                       `NMMMs.............++/-.``-syo`..`.-.`-/-``.-:///.............hMMMMs                        .NNNmmNNMM-                    +MMNNMNNNNNNNNNNNNNNNNNNNNNNNNNmNNNNNNNNNNNNNNNNNNNNhs+                                                                   ");
            sb.AppendLine("                                                        oNNMy............/NNNNmdhmMMm.//.:+:`dNNyydmNNMm:............yMNNd.                        `NMMMMMMMM/                    /MMMMMMNNNNNNNNNmNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNMMNMd                                                                   ");
            sb.AppendLine("                                                       `-::/:----.........:/oyhdNNNNs.//..+/`hNNNmdhyo+:.............:/:/-.`                        sMMMMMMMN.                    :MNNNNMMMMMNNNNNNNNNNNNNNNNNNNNNmNNNNNNNNNNNNNNNNNNMNNd                                                                   ");
            // The colons, slashes and plus signs used here have no special meaning in HTML text
            // content. They pass through to the page exactly as written.
            sb.AppendLine("                                                     `..---------...............:::-..--..-.`.:---................-----.....`                       `omNNNNmo`                    -NNNNNNNNNNNNmmNNNNNNNNNNNNNNNNNmNNNNNNNNNNNNNNNNNNNNNd                                                                   ");
            sb.AppendLine("                                                    `...-..-......--................``````````````............-------------..`                        `---..                     `oyyyyyyyysyyyyyhmNNNNNNNNNNNNNNNNNNNNNNNNNNmhyyyyyyyyys/`                                                                 ");
            sb.AppendLine("                                                    `..-...-----------...:hh/....-+o.````````.++.....:yh/.....------------...`                                                   -ssssssssssssssssshdmmNNNNNNNNNNNNNNNNNNNmdhyysyyssssssss-                                                                 ");
            sb.AppendLine("                                                    `..---------------...sMMNdysymMNo````````+NMmhshhmMNo....--------------..`                                                   -ssssssyysyssssssssssyhddmmmmmNNNmmmmmdhyysyyyyssssssssss-                                                                 ");
            sb.AppendLine("                                                     `.----------------.--+sdNNmNmh:.```````../hmNNNmds/-.-----------------.`                                                    /syssyyyyyyyysssssssssssssyyyyyyyyyyssssysyyyyyssssssssys/                                                                 ");
            // pre does not wrap lines by default. A row longer than the visible area extends off
            // to the right instead of breaking onto the next line, so the columns stay in step
            // even in a narrow window.
            sb.AppendLine("                                                      `..-------------.......::--..`.```````....---:--..------------.-----.`                                                     oyhhhhddhhhhhhhhdhhhhhhhhhhhhhhhhhhhhhhhhhhhhhhyhhhhhhhhy+                                                                 ");
            sb.AppendLine("                                                        ```````.-----................`````````..............------.````.``                                                      `syyyyyyyyhhhhyhhhhhhhhhhhhhhhhhhyhhhyhhhddmddddddddddddhho                                                                 ");
            sb.AppendLine("                                                               `.-.............````````..````````........--------.`                                                             .sysssssssyhdhsyysssssssysshhhhssssssssssyhNMMMMMMMMMMMMmhs-                                                                ");
            sb.AppendLine("                                                                ..............`````.```/s/.```...........---...--.`                                                             :ssssssssshhhhyssssssssssssyhhhssssssssssssshmNMMMMMMMMMMMNy-                                                               ");
            sb.AppendLine("                                                                `.............````````.//:.````````...........--.`                                                              /sssssssssyhhhsssssssssssssyhhhssssssssyssssyhhddNMMMMMMMMMMNh+.                                                            ");
            // The rows use spaces for position, never tabs. A browser would expand a tab inside
            // pre to the next tab stop, a width it chooses itself. A tab added here would shift
            // the rest of its row by an amount that depends on where the tab falls.
            sb.AppendLine("                                                                 `..........```````.````````````````............`                                                               ossssssssshhhysssssssssssssyhhhsssssssyyssssyhhhsyhmMMMMMMMMMMMNy:                                                          ");
            sb.AppendLine("                                                                   .........`````````````````````````..........`                                                                ossssssssshhhhsssssssssssssyhhhsssssssssyyssyhhhssssydNMMMMMMMMMMMh+`                                                       ");
            sb.AppendLine("                                                                  ``-........``````.////////+/.``````........``                                                                 ysssssssssyhhysssyyysssssssyhhhsssssssssssssshhhssssssshdNMMMMMMMMMMNo-                                                     ");
            sb.AppendLine("                                                              `-:++++/`.```````````-soo++oooos-`````.....`.-/::.`                                                              `ssssssssssyhhyssssssssyssssyhhhsssssssssssssshhhyssssssssshmMMMMMMMMMMMy:`                                                  ");
            sb.AppendLine("                                                            ./+/::.`   `..``````````.```````````````````....-:/++/:.                                                           .sssssssssshhhysssssssssssssshhhsssssssssssssshhhysssssssssysoyMMMMMMMMMMMm+                                                 ");
            // Row lengths vary a little. A row shorter than its neighbours simply ends early, and
            // that is invisible because the area past its last character is empty background
            // anyway.
            sb.AppendLine("                                                        ..-/+-`        ..`    ......``.``````....`.    ```      .-/++-`                                                        :sssssssssshhhysssssssssssssyhhhssssyssssssssshhhhysssssssssy: ./dMMMMMMMMMMmo.                                              ");
            sb.AppendLine("                                                      -+++:`           `.`    `..-:::::::::::::-..`    ```         `:++:.                                                      oysssyssssshhhyysssssyssssssshhhsssssssssssssshhhyssyssssssss+    -yNMMMMMMMMMNy-                                            ");
            sb.AppendLine("                                                   `-++/.               ..    `...--::::::::---...     ```           `-/+/.                                                    +sssssssssshhhyssyyyssysyyssshhhssssssssssssssyhhysssssssssss/      .+dMMMMMMMMMMh/                                          ");
            sb.AppendLine("                                                 `:++:.                 ..`    .```...........``.`     ``               ./+/-                                                  ossyssssssshhhysssssssssssssyddhsssssssssssssshhhhssssssyyyyso        `ohNMMMMMMMMMd/                                        ");
            sb.AppendLine("                                              `-/+/-`                   `..    `````````..----...     .`.                 .:+/.                                                osssssssssshhhysssssssssssssyhhhssssssssssssssyhhhssssssyyysss           .oNMMMMMMMMMdo.                                     ");
            // Characters standing in a vertical line across many rows only stay in a line if every
            // row above and below keeps its leading-space count. A single changed count shows up
            // as a one-cell kink in each such line crossing that row.
            sb.AppendLine("                             ``      ` `   `-/+/:.                       ```    ````````.:-.```.```   `..                   ./+/.                                             `osssssssssshhhysssysssssssssshhhssssyyysssssssyhhhssssssssssss             -omMMMMMMMMMm+`                                   ");
            sb.AppendLine("                          `.```````````````./:.`                         ```    `.`````.-:.```````````````                    -++-`                                           .sssssssyysshdhysssssssssssssshhhysssyyssssssssyhhhosssosssssss.              `/hMMMMMMMMMNy`                                 ");
            sb.AppendLine("                          ```   ```.``````..`````               -:`       .`    `..```.--..``````````.``.`      -/.            ./+/`                                          .ssssssssysyhhhysssssssssssssshhhssssssssssssssyhhhssssssssssss`                `-hNMMMMMMMMmy.                               ");
            sb.AppendLine("                          `.    `..``````````````````.````     `++`       ..`    .````.-.`````````````.```      /+:              :+/.                                         .sssssssyysyhdhysssssssssssssshhhysssssssssssssshhhsssssssyssss.                  `.+mMMMMMMMMNy.                             ");
            sb.AppendLine("                          `.   ```````````````````````  ```    -++`        .`     ....--.`````````````````     `-+/               -++.                                        -ssssssssssyhhhssssssssssssssshhhssssyyssssssssshhhssssssssssss-                     .odMMMMMMMMmy-                           ");
            // The two runs of characters on these rows are independent within each string, but
            // they share line breaks. Deleting a row removes a line from both runs at once; moving
            // one run alone would mean rewriting that part of every row it spans.
            sb.AppendLine("                          `.   `.````````````````````   .``    -+/`        ```    `.--:-```````````````````  `://++`               .++-                                       /ssssssssssyhhhssssssssssssssshhhssssyyysssssssshhhysssssssssss:                       `/hNMMMMMMMNo`                         ");
            sb.AppendLine("                         `..   ``````````````````````   ``://::/++.         ```    .-.--.``.````````````````-++::/+/-.              :++`                                      /ssssssssssshhhssssssssssssssshhhysssssssssssssshhhysssssssssss/                         `:dNMMMMMMMms`                       ");
            sb.AppendLine("                          `.   ``````````````````````  ``.sysoosoo+++/--`   `..     `...```````````````````:+/.  ``-/+/-``           :+/`                                     osssssyyyssyhhhssssssssssssssohhhysssssssssyyssshhhysssysysssss+                           `:hNMMMMMMMdo`                     ");
            sb.AppendLine("                          `..``.````````````````````   ``:hhhhhhhyyyyssoo/`  `.`     `... ```````````````.:+/`       `-///-`         `++:                                     +ssssssssssyhhhssssssssssssssshhhysssssssssssssshhhysssssssyysso                             `-sNMMMMMMMd/`                   ");
            sb.AppendLine("                           ````````````````````````    ...-://+yyyyyhhhhhys.  ```   ````    ``````.```.`./+:            ./++:         -++`                                    +syssssssssyhhhssssssssssssssshhhyssssssssssssssyhhhsssssyyssyso                                -hNMMMMMMM+                   ");
            // Trailing spaces on a row shorter than the longest one do not affect how the block
            // looks. They fall within the width the longest row already sets, so trimming them
            // changes only the size of the output.
            sb.AppendLine("                                  ```...````````...```..`     .++....-::/+o/   ``` `..`        `.``````-/+-               .-.          /+:                                    +ssssssssssyhhhssssssssssssssshhhyssssssssssssssyhhyssssssysssso                                 `-oNMMMMh/                   ");
            sb.AppendLine("                                     :+:        /+-````       .++                ````         ..`` ```:+/.                             :++                                    +ssosssssssyhhhsssssssssssssssyhhyssssssssssssssyhhyssssssssssso`                                   -osh/                     ");
            sb.AppendLine("                                     .++        :+/           -++               ````         `..     -+/.                              `o+                                   `ossssssssssshhysssssssssssssssyhhhssssssssssssssyhhhssssssssssss`                                                             ");
            sb.AppendLine("                                     `++-       .++`          -+/             `..`         ``.`     -++.                               .o+                                   -sssssssssssyhhhyssssssssssssssyhhyssssssssssssssyhhhssssssssssss`                                                             ");
            sb.AppendLine("                                      :+/       `++.          :+/            ..``         `..`     :+/.                                :+/                                   .sssssssssssyhhysssssssssssssssyhhyssssssssssssssshhhssssssssssss`                                                             ");
            // Dots, hyphens and backticks are light glyphs, while letters such as N and M are
            // heavy ones. The contrast between them shows only when rows keep their exact
            // alignment, which the monospace font inside pre provides.
            sb.AppendLine("                                      -+/`       /+.          :+/.----/::::::::::::-::---:::::::://+/`                                `++-                                   -sssssssssssyhhysssssssssssssyyhhhhssssssssssssssshhhssssssssssss.                                                             ");
            sb.AppendLine("                                      `++:       /+-          :++::::::::::::::::::---:::::::---/oo+`                                 :+/                                    .sssssssssssydhyssssssyysssysyyhdhhsssssyyyssssssshhhssssssssssss.                                                             ");
            sb.AppendLine("                                       .++`      /+-          /+-                               :+/.                                `/+/`                                    -ysssssssssshhhyssssssssssssyysydhyssssssssssssssshhhysssssssssss.                                                             ");
            sb.AppendLine("                                        /+:      /+:         -+/`                               :+/:`                              ./+/`                                     :sysssssssssyhhyssssssssyssssyshhhhssssssssssssssshhdysssssssssss-                                                             ");
            sb.AppendLine("                                        ./+-     :+:         :+-           ``   ``               `:++/-`                         ./+/`                                       :ssssssssssshhhysssssssssssssssyddysssssyssssssssshhdysssssssssss:                                                             ");
            // The method is not static, so even though it touches no fields, a call needs an
            // ExceptionManager instance. The instance is never read, so any instance gives the
            // same output.
            sb.AppendLine("                                         ./+.    /+:        -+++/+//+//+++++o++/oo+++++++++++++/+/+++++++:.`                  `-++:`                                         /sssssssssyshhhyssssssyysssssssyhhhssssyysysssssssyhhhsssssssssss:                                                             ");
            sb.AppendLine("                                          `++.  `+o`     `-/+:.``.````````.`...`..`......`````..`.`` ..--/o++::.`         .-:++/-`                                           +sssssssssssyhhysssssssssssssssyhhhsssyyyssyssssssyddhsssssssssss/                                                             ");
            sb.AppendLine("                                           .++- :++``.-::+o+`                                             ``--:/+/+//:///++/:.                                               osyysssssssshhhysssssssssssssssyhhhssyssssssssssssyhhhsssssssssss:                                                             ");
            sb.AppendLine("                                            `/++++++o+/+++.                                                     ``.----./++`                                                 +sssyssssssshhhysssssssssssssssyhhhssyysyyssssssssydhhsssssssssss+                                                             ");
            sb.AppendLine("                                              ::::-..``++-                                                               :+:``                                               +ssssssssssshhhysyssysssssssyssyhhhssyssssssssssssyhhhsssyysssssso                                                             ");
            // Each art row is appended the same way. If a row is added, it must follow the rules
            // the others keep: only spaces for position, no characters that need HTML encoding,
            // and no backslash or double quote.
            sb.AppendLine("                                            `.```````.:+/                                                                `++/.``.```...`                                     ossssssssssshhhysssssssssssssssyhhhsssssssssssssssyhhhssssssssssss                                                             ");
            sb.AppendLine("                                          ``.``` ``  -++.                                                                 -++`       `.``                                    sssssssssssshhhysssssssssssysssshhhsssysssssssysssyhhhyyysssssssss                                                             ");
            sb.AppendLine("                                        `..`         /+/                                                                   /+-         ..`                                   ssssssssssssyyyssssssssssssssssssysssssysssssssyyyyssyysssssssssss                                                             ");
            sb.AppendLine("                                       ``.          .++`                                                                   .+o`         ```                                  /+oo+oooooooo++++oosooo+oo+++ooooooooooooooooosoosooooo+oooooooo+-                                                             ");
            sb.AppendLine("                                      ```           /+/                                                                     ++-          `.`                               ``..`` ````````      `.`` `    `` ``` ``````..``````` ``  ``` `...`                                                              ");
            // Near the bottom, the right-hand run of characters continues for a few more rows than
            // the left-hand one. The spaces to its left keep it in its columns after the left run
            // has ended.
            sb.AppendLine("                                     ```           `++`                                                                     /+:           `..                          -+yyo/`                 ``.                    ...`           ``    /shhso.                                                          ");
            sb.AppendLine("                                    `.`            .+o                                                                      /+:            `.``                        odhdmmy::+o++/-`       `..:-                  +o.`.`    `-+shdddhsoyNNmhhh`                                                          ");
            sb.AppendLine("                                   `..             .+o`                                                                    `++`              ..`                      `.-.`+NNmmmdddmmd+`   ```-oy+                 `oys/.``` -hmmdhoooymNmy:....`                                                          ");
            sb.AppendLine("                                  `..               /+-                                                                    :+/                `.`                    .+..` `ydy/....:ymNdo.`.:+syy:                  /yyys/...hmh:-``` `.-.   ...o`                                                         ");
            sb.AppendLine("                                 ```                .//-.                                                                `:+/.                ````                   :y+.```..``````..:ydy+osyyys/                   `:oyyyso/++:--.-....````../sy-                                                         ");
            // In this stretch both runs start to thin out toward the lower rows. The spacing
            // between their characters is still fixed by the spaces inside each string, so the
            // rules for editing rows are unchanged.
            sb.AppendLine("                                `.`                  `:++:``                                                          `.:/+:`                   ```                  `syso+//:/+//+ossssyyyyso/-`                       ./osyyyysssssoo+/+//+osyyo`                                                         ");
            sb.AppendLine("                               ```                     .-/+/:-....````..``...-.-----:----:----.-----.....```.````..--:///:`                      `.`                  .+ssssysssyyyssoo++/-.``                            `.-:::+osoossssssosooo:.                                                          ");
            sb.AppendLine("                              ```                         `.://+///////////////////////://:///:///:///+////////+////:-.``                         ```                   ``...-......```                                           ` ``...``````                                                             ");
            sb.AppendLine("                             ```                               ````````` ```                        ` `````````` ``                                 ```                                                                                                                                                     ");
            sb.AppendLine("                           ```                                                                                                                       ```                                                                                                                                                    ");
            sb.AppendLine("                          ```                                                                                                                         ```                                                                                                                                                   ");
            // Most of the lower rows are spaces with a few characters scattered across them. They
            // must still keep their leading spaces so those characters stay in the same columns as
            // the rows above.
            sb.AppendLine("                          ..                                                                                  `            `````` `   ``  `` ``````.``.`.                                                                                                                                                   ");
            sb.AppendLine("                         `..``````..````````  `````````````````` `````````````.```..````.`..````.`.``...``````.``....```````...`..```...`````````````` ``                                                                                                                                                   ");
            sb.AppendLine("                           ```` ``` `` ```      `    ```     ` `           `  `           `    `                                                                                                                                                                                                            ");
            // The last art row holds only spaces and renders as a blank line at the bottom of the
            // art. Deleting it removes that gap and affects no other row.
            sb.AppendLine("                                                                                                                                                                                                                                                                                                            ");
            // Closing the span before the pre reverses the opening order, which keeps the elements
            // nested. The newline AppendLine adds after this tag lies outside the span but still
            // inside pre. Any line it produces is sized by the pre's own font, not by the
            // two-point size.
            sb.AppendLine("</span>");
            // After this closing tag, whatever the caller appends next is laid out by normal HTML
            // rules again, with whitespace collapsed and the page's usual font. The newline added
            // here lies outside pre and counts only as ordinary whitespace.
            sb.AppendLine("</pre>");
        }
        #endregion
    }

}
