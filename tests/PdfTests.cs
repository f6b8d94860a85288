using System;
using System.IO;
using System.Linq;
using Example;
using iTextSharp.text;
using iTextSharp.text.pdf;
using RentaRa.UI;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class PdfTests
    {
        // Mode 2D with the export panel opened from the tab: cerfa_number.csv holds csv (none when null), cerfa.pdf
        // is a 200 x 300 pt page when cerfa; then the toggles named are clicked (the pages, cerfa and intro start on).
        static App Panel(string tab, string csv, bool cerfa, params string[] toggles)
        {
            var app = new App("mode2d", data =>
            {
                if (csv != null) File.WriteAllText(Path.Combine(data, "cerfa_number.csv"), csv);
                if (!cerfa) return;
                var doc = new Document(new iTextSharp.text.Rectangle(200, 300));
                PdfWriter.GetInstance(doc, new FileStream(Path.Combine(data, "cerfa.pdf"), FileMode.Create));
                doc.Open();
                doc.Add(new Paragraph("cerfa"));
                doc.Close();
            });
            app.Run($"click {tab}", "click ExportDP");
            app.Run(toggles.Select(t => "click Toggle" + t).ToArray());
            return app;
        }

        static string Out(App app) => Directory.CreateDirectory(Path.Combine(app.Data, "out")).FullName;

        static string[] Files(string dir) => Directory.GetFiles(dir).Select(Path.GetFileName).OrderBy(n => n, StringComparer.Ordinal).ToArray();

        static string Text(string name) => App.Find<TMP_Text>(name).text;

        static bool Active(string name) => App.Find<Transform>(name).gameObject.activeInHierarchy;

        [Fact]
        public void CombinedExportMergesIntroCerfaAndPagesIntoTheChosenFileThenOpensIt()
        {
            using var app = Panel("TabDP2", "cerfa 16702*01,DP\n", true, "DP1", "DP2", "DP7", "DP8");
            app.Run("type ClientName Dupont/Marie");
            string file = Path.Combine(Out(app), "dossier.pdf");
            app.Answers.Enqueue(file);
            var output = app.Run("click ExportSingle", "wait 4");
            Assert.Contains("name: Dupont_Marie_Declaration de travaux.pdf", output);
            Assert.Contains($"folder: {Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments)},", output);
            Assert.Equal("cerfa 16702*01", Text("CerfaNumber"));
            // The intro, the cerfa, then DP3 and its second section, DP6 and its page 2; no temporary file left.
            var reader = new PdfReader(file);
            Assert.Equal(new[] { 842f, 300f, 842f, 842f, 842f, 842f }, Enumerable.Range(1, reader.NumberOfPages).Select(i => reader.GetPageSize(i).Height));
            Assert.Equal(new[] { "dossier.pdf" }, Files(Path.GetDirectoryName(file)));
            Assert.Equal("Le PDF a été généré.\n Vous pouvez compléter le CERFA", Text("InfoMessage"));
            Assert.False(Active("LoadingCanvas") || Active("ExportPopup") || Active("InfoError"));
            // Exported from DP2, which is left for the first tab before the capture.
            Assert.True(Active("PageDP0") && !Active("PageDP2"));
            Assert.Contains("OpenURL: " + file, app.Run("click InfoClose", "frames 1"));
            Assert.False(Active("InfoBox"));
        }

        [Fact]
        public void SeparateExportWritesOneFileAPageWithTheBlankDp2AndCopiesTheCerfa()
        {
            // DP2 exported before its tab was ever shown.
            using var app = Panel("TabDP0", null, true, "DP1", "DP3", "DP6", "DP7", "DP8", "Intro", "DP2Vierge");
            string dir = Out(app);
            app.Answers.Enqueue(dir);
            // The copy's scale bar is sized at the DP2 scale as the copy wakes, with no exception.
            Assert.DoesNotContain("Exception", app.Run("click ExportSeparate", "wait 3"));
            Assert.True(Tab_DP2.Instance != null);
            Assert.Equal(new[] { "DP2.pdf", "DP2_vierge.pdf", "cerfa.pdf" }, Files(dir));
            Assert.All(Directory.GetFiles(dir), f => Assert.Equal(1, new PdfReader(f).NumberOfPages));
            Assert.Equal("Les PDF ont été générés", Text("InfoMessage"));
            // The blank page hid the pool of its copy only; the copies are gone.
            Assert.True(App.Find<Transform>("Pool").gameObject.activeSelf);
            Assert.Equal(0, App.Find<Transform>("PdfParent").childCount);
        }

        [Fact]
        public void ABlankDp1WhosePageHasAMultiPageHolderIsCapturedOnce()
        {
            using var app = Panel("TabDP0", null, false, "DP2", "DP3", "DP6", "DP7", "DP8", "Cerfa", "Intro", "DP1Vierge");
            App.Find<Transform>("Dp1Pdf").gameObject.AddComponent<PdfAdditionalPagesHolder>().Set("pages", new GameObject[0]);
            string file = Path.Combine(Out(app), "dossier.pdf");
            app.Answers.Enqueue(file);
            app.Run("click ExportSingle", "wait 3");
            // The blank DP1, then DP1.
            Assert.Equal(2, new PdfReader(file).NumberOfPages);
        }

        [Fact]
        public void CancelledDialogsWriteNothingAndTheModalFiltersTheNameAndClearsItsLoadingButton()
        {
            using var app = new App("mode2d");
            Assert.Equal("cerfa 13703", Text("CerfaNumber"));
            App.Find<LoadingButton>("ExportSingle").SetLoading(true, false);
            app.Run("click ExportDP", "frames 1", "type ClientName a/b é?");
            Assert.Equal("a_b é_", App.Find<TMP_InputField>("ClientName").text);
            Assert.False(Active("ExportSingleLoading"));
            Assert.True(App.Find<Button>("ExportSingle").interactable);
            app.Answers.Enqueue("");
            app.Answers.Enqueue("");
            app.Run("click ExportSingle", "wait 0.5", "click ExportSeparate", "wait 0.5");
            Assert.Empty(Directory.GetFiles(app.Data, "*.pdf", SearchOption.AllDirectories));
            Assert.False(Active("LoadingCanvas"));
            Assert.True(Active("ExportPopup"));
        }

        [Fact]
        public void WriteProtectedFolderShowsTheErrorBoxAndAnEmptyCsvGivesTheDefaultCerfa()
        {
            using var app = Panel("TabDP2", "", false, "DP1", "DP2", "DP3", "DP6", "DP8");
            Assert.Equal("cerfa 13703", Text("CerfaNumber"));
            // Root may write anywhere but in a kernel folder such as sysfs; a machine without one cannot run this test.
            string folder = new[] { "/sys", "/sys/kernel", "/proc/sys" }.FirstOrDefault(Unwritable);
            if (folder == null) return;
            app.Answers.Enqueue(folder);
            app.Run("click ExportSeparate", "wait 2");
            Assert.Equal("La création du PDF a échoué car le répertoire de sauvegarde est protégé en écriture", Text("InfoMessage"));
            Assert.True(Active("InfoError"));
            Assert.False(Active("LoadingCanvas"));
            // Writing the combined file fails in a coroutine, which stops the export: no success is reported.
            app.Answers.Enqueue(Path.Combine(folder, "dossier.pdf"));
            app.Run("click InfoClose", "click ExportDP", "click ExportSingle", "wait 4");
            Assert.False(Active("InfoBox"));
            Assert.True(Active("LoadingCanvas"));
        }

        static bool Unwritable(string folder)
        {
            try
            {
                File.WriteAllBytes(Path.Combine(folder, "probe.pdf"), new byte[1]);
                File.Delete(Path.Combine(folder, "probe.pdf"));
                return false;
            }
            catch (Exception e)
            {
                return e is UnauthorizedAccessException;
            }
        }
    }
}
