using System;
using System.IO;
using System.Linq;
using PaintDotNet;
using Xunit;

namespace PluginTests
{
    public class P100PixelCounter2Tests
    {
        // Column 0 dark on rows 2-4, column 1 on rows 5-9 and 12-13, column 2 white; 20 rows.
        private static readonly Surface Pages = TestHost.Image(3, 20, (x, y) =>
            (x == 0 && y >= 2 && y <= 4) || (x == 1 && ((y >= 5 && y <= 9) || y == 12 || y == 13)) ? ColorBgra.Black : ColorBgra.White);

        /// <summary>Runs the job, answering the save dialog it opens with a temporary path; returns the CSV's lines.</summary>
        private static string[] SaveThrough(Func<Surface> job)
        {
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".csv"); // a new file: no overwrite question
            Surface dst = TestHost.AnswerSaveDialog(path, job);
            Assert.Equal(ColorBgra.Black, dst[1, 12]);
            string[] lines = File.ReadAllLines(path);
            File.Delete(path);
            return lines;
        }

        /// <summary>Presses "Save File" (Amount3=1) with `run`'s values; returns the CSV's lines.</summary>
        private static string[] Save(params string[] values) =>
            SaveThrough(() => TestHost.Run("PixelCounter 2", Pages, new[] { "Amount3=1" }.Concat(values).ToArray()));

        [Fact]
        public void SaveFileListsEachDarkRunInPixelsWithPageTwiceTheColumnPlusOne()
        {
            string[] lines = Save("Amount2=2");
            Assert.Equal(new[] { "1 , 1 , 2px , 4px", "2 , 3 , 5px , 9px", "3 , 3 , 12px , 13px" }, lines.Skip(1).Take(3).ToArray());
            Assert.Equal(":End Document", lines[lines.Length - 2]);
        }

        [Fact]
        public void ARunReachingTheBottomRowIsListed()
        {
            string[] lines = SaveThrough(() => TestHost.Run("PixelCounter 2",
                TestHost.Image(2, 20, (x, y) => x == 1 && y >= 12 ? ColorBgra.Black : ColorBgra.White), "Amount3=1", "Amount2=2"));
            Assert.Equal("1 , 3 , 12px , 19px", lines[1]);
        }

        [Fact]
        public void SaveFileInTheDialogSavesTheCsvAndOkAsksNoMore()
        {
            // The host's preview renders when the dialog opens and again on the click; the save dialog is answered once.
            string[] lines = SaveThrough(() => TestHost.Dialog("PixelCounter 2", Pages, dialog =>
            {
                dialog.Show();
                System.Windows.Forms.Application.DoEvents();
                ((System.Windows.Forms.Button)dialog.Controls.Find("Amount3", true)[0]).PerformClick();
                dialog.Close();
                return true;
            }));
            Assert.Equal(Save(), lines); // the same lines as run with Amount3=1
        }

        [Fact]
        public void CentimetresScaleTheRowsByHeightOverTheSelectionHeight()
        {
            // Height 10 over 20 rows: half a centimetre a row.
            string[] lines = Save("Amount1=10");
            Assert.Equal("2 , 3 , 2.5 cm. , 4.5 cm.", lines[2]);
        }
    }
}
