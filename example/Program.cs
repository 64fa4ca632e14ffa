// An example host for the dialogs: it fills them with a few sample documents and answers their
// events. It runs on Windows only.
namespace eDrawings3DExperience.Example
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;
    using _3DExp;

    public static class Program
    {
        /// <summary>
        /// Space name that, when the Search event's second argument equals it, makes the handler
        /// skip the space filter and match documents from every space.
        /// </summary>
        private const string AllSpaces = "All Collaborative Spaces";

        // Each sample document with its type, spelt as in OpenDialog's format lists.
        private static readonly List<(SWFileInfoWrapper Document, string Type)> Samples =
            new List<(SWFileInfoWrapper, string)>
            {
                (Document("gearbox", "gearbox.easm", "Design Space", "1001", "2026-11-02", "09:15:00", ""), "SW eDrawings Assembly"),
                (Document("shaft", "shaft.sldprt", "Design Space", "1002", "2026-11-20", "14:40:00", "alice"), "SW Component Family"),
                (Document("gearbox sheet", "gearbox.slddrw", "Review Space", "1003", "2026-10-05", "08:00:00", ""), "SW Drawing"),
                (Document("gear", "gear.eprt", "Review Space", "1004", "2026-12-01", "17:25:00", ""), "SW eDrawings Part"),
            };

        /// <summary>
        /// Builds a sample wrapper from name/value pairs; only the passed values vary, since
        /// previews stay empty and the sync status is fixed.
        /// </summary>
        private static SWFileInfoWrapper Document(string name, string title, string space, string oid,
            string date, string time, string lockedBy)
        {
            return new SWFileInfoWrapper(
                "name", name, "title", title, "_SyncStatus", "Synchronized",
                "_PreviewImageFile", "", "_PreviewURL", "", "_LMdate", date, "_LMtime", time,
                "_CS", space, "oid", oid, "_LockedBy", lockedBy);
        }

        [STAThread]
        public static void Main()
        {
            Application app = new Application();
            // The same array is passed by ref to both dialogs, so both list these three spaces.
            string[] spaces = { "Design Space", "Review Space", "Archive Space" };

            OpenDialog open = new OpenDialog();
            Window openWindow = new Window { Title = "Open", Width = 900, Height = 500, Content = open };
            open.SetCollaborativeSpaces(ref spaces);
            open.DisplayInitialMessage();
            open.Search += (sender, e) =>
            {
                // Search arguments come by position: pattern, space, comma-separated type list.
                // The trailing asterisk is trimmed for a prefix match, so "gear*" with "Review
                // Space" and types "SW Drawing" keeps only the gearbox sheet.
                string pattern = e.Args[0].TrimEnd('*');
                // Types are split on commas only, so each one must equal a sample's type exactly,
                // spaces included.
                string[] formats = e.Args[2].Split(',');
                SWFileInfoWrapper[] found = Samples
                    .Where(s => s.Document.GetProperty("name").StartsWith(pattern, StringComparison.OrdinalIgnoreCase)
                        && (e.Args[1] == AllSpaces || s.Document.GetProperty("_CS") == e.Args[1])
                        && formats.Contains(s.Type))
                    .Select(s => s.Document).ToArray();
                // Earlier results are cleared before the new matches are added, then the tally and
                // previews are refreshed from the same array.
                open.ClearCS();
                foreach (SWFileInfoWrapper document in found) open.AddToCSFiles(document);
                open.UpdateSearchTally();
                open.UpdatePreviews(found);
                open.EnableButtons();
            };
            open.Open += (sender, e) =>
            {
                MessageBox.Show("Open document " + e.Args[0]);
                open.EnableButtons();
            };
            open.DeleteObject += (sender, e) =>
            {
                MessageBox.Show("Delete document " + e.Args[0]);
                // Removal affects only later searches; the results the dialog already shows are
                // left as they are.
                Samples.RemoveAll(s => s.Document.GetProperty("oid") == e.Args[0]);
                open.EnableButtons();
            };
            // Closing this window doesn't end the application while the save window is still open,
            // since Run returns only after the last window closes.
            open.CloseDialog += (sender, e) => openWindow.Close();

            SaveDialog save = new SaveDialog();
            Window saveWindow = new Window { Title = "Save", Width = 400, Height = 160, Content = save };
            save.SetCollaborativeSpaces(ref spaces);
            save.SetFileName(@"C:\Work\Designs\gearbox.easm");
            save.SetSaveAsNew(true);
            save.OnSave += (sender, e) =>
            {
                MessageBox.Show("Save: " + string.Join(" | ", e.Args));
                save.EnableSaveButton(true);
            };
            save.OnCancel += (sender, e) => saveWindow.Close();

            // Shown before Run so both dialogs are up at once; Run then shows the open window and
            // runs the message loop.
            saveWindow.Show();
            app.Run(openWindow);
        }
    }
}
