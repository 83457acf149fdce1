/*
 * Picks one of seven strings by a language index, returning the first string whenever the index is
 * out of range or the chosen slot is empty. Each LP instance keeps its index from construction and
 * passes it to the static overloads, so the instance and static calls give the same results for
 * the same index. Tool names, help texts and menu labels for an EffectType are all built on this
 * selection.
 */
namespace Velnefen
{
    public partial class LP {

        /// <summary>
        /// Index of the string slot to use (0 to 6); any other value makes every lookup return
        /// text0.
        /// </summary>
        private int language;

        public LP(int language) {
            this.language = language;
        }

        // Language service

        public string Text(
            string text0,
            string text1,
            string text2,
            string text3,
            string text4,
            string text5,
            string text6) {

            // Index 0 returns text0 as is, even when it is empty; text0 is also the fallback for
            // every other case.
            if (language == 0) {
                return text0;
            }
            else if (language == 1) {
                // An empty slot counts as untranslated and gives text0 instead. For example, with
                // language 3 and text3 "", the result is text0. A null slot is not equal to "", so
                // it is returned as null.
                if (text1 != "") {
                    return text1;
                }
                else {
                    return text0;
                }
            }
            else if (language == 2) {
                if (text2 != "") {
                    return text2;
                }
                else {
                    return text0;
                }
            }
            else if (language == 3) {
                if (text3 != "") {
                    return text3;
                }
                else {
                    return text0;
                }
            }
            else if (language == 4) {
                if (text4 != "") {
                    return text4;
                }
                else {
                    return text0;
                }
            }
            else if (language == 5) {
                if (text5 != "") {
                    return text5;
                }
                else {
                    return text0;
                }
            }
            else if (language == 6) {
                if (text6 != "") {
                    return text6;
                }
                else {
                    return text0;
                }
            }
            else {
                // Negative indexes and any index above 6 land here.
                return text0;
            }
        }

        /// <summary>
        /// Follows the same rules as the instance overload but takes the index as an argument, so
        /// static code such as Description can use it without an LP instance.
        /// </summary>
        public static string Text(
            int i,
            string text0,
            string text1,
            string text2,
            string text3,
            string text4,
            string text5,
            string text6) {

            if (i == 0) {
                return text0;
            }
            else if (i == 1) {
                if (text1 != "") {
                    return text1;
                }
                else {
                    return text0;
                }
            }
            else if (i == 2) {
                if (text2 != "") {
                    return text2;
                }
                else {
                    return text0;
                }
            }
            else if (i == 3) {
                if (text3 != "") {
                    return text3;
                }
                else {
                    return text0;
                }
            }
            else if (i == 4) {
                if (text4 != "") {
                    return text4;
                }
                else {
                    return text0;
                }
            }
            else if (i == 5) {
                if (text5 != "") {
                    return text5;
                }
                else {
                    return text0;
                }
            }
            else if (i == 6) {
                if (text6 != "") {
                    return text6;
                }
                else {
                    return text0;
                }
            }
            else {
                return text0;
            }
        }

        /// <summary>
        /// Passes the stored index, so the result depends only on the language given to the
        /// constructor.
        /// </summary>
        public string Name(EffectType type) {
            return Name(language, type);
        }

        public string Description(EffectType type) {
            return Description(language, type);
        }

        /// <summary>
        /// Help text of the tools that have one; other types have none and give an empty string.
        /// </summary>
        public static string Description(int i, EffectType type) {
            // Both help texts fill only text0, so every language index receives that same text.
            switch (type) {
                case EffectType.Text: return Text(i, "Type the text below the preview and drag the frame to place it. The tabs set colours, gradients, outline, shadow, 3D and deformations; the toolbar sets font, size, style, alignment and warp.", "", "", "", "", "", "");
                case EffectType.Dingbats: return Text(i, "Pick a symbol font and insert its characters with the Symbol button.", "", "", "", "", "", "");
                default: return "";
            }
        }

        public string MenuName(EffectType type) {
            // Adds "..." to the name whenever GetPreviewIndex gives a nonzero value and leaves it
            // bare when it gives 0; a name "Text" with a nonzero index becomes "Text...".
            return Name(language, type) + (GetPreviewIndex(type) == 0 ? "" : "...");
        }
    }
}
