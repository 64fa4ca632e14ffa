/*
 * Collects a collaborative space and a file name and raises OnSave with them as a string list: the
 * space name, the file name and, when save-as-new is set, "new". The host fills the space list
 * with SetCollaborativeSpaces, fills the name with SetFileName, and re-enables Save after handling
 * the event.
 */
namespace eDrawings3DExperience
{
    using System.Collections.ObjectModel;
    using System.IO;
    using System.Windows;
    using System.Windows.Controls;

    public partial class SaveDialog : UserControl
    {
        /// <summary>
        /// Set only through SetSaveAsNew; false by default.
        /// </summary>
        private bool mSaveAsNew;

        public event ThreeDExpEventHandler OnSave;

        public event ThreeDExpEventHandler OnCancel;

        public ObservableCollection<CollabSpaceInfo> CSColl => mCSColl;

        public void SetCollaborativeSpaces(ref string[] list)
        {
            CSColl.Clear();

            foreach (string s in list)
            {
                CollabSpaceInfo space = new CollabSpaceInfo();
                space.Name = s;
                CSColl.Add(space);
            }

            cbbCSList.ItemsSource = CSColl;
            cbbCSList.SelectedIndex = 0;
        }

        private ObservableCollection<CollabSpaceInfo> mCSColl = new ObservableCollection<CollabSpaceInfo>();

        public SaveDialog()
        {
            InitializeComponent();
        }

        internal void OnSaveClicked(object sender, RoutedEventArgs e)
        {
            ThreeDExpEventArgs args = new ThreeDExpEventArgs(id.eSave);
            CollabSpaceInfo sel = cbbCSList.SelectedValue as CollabSpaceInfo;
            args.Args = new Collection<string>();

            // An empty string keeps the file name at index 1 when no space is selected.
            if (sel != null) args.Args.Add(sel.Name);
            else args.Args.Add("");

            args.Args.Add(tbFilename.Text);
            if (mSaveAsNew)
            {
                args.Args.Add("new");
            }

            if (OnSave != null)
            {
                // Disabled only when a handler exists, so the host must call
                // EnableSaveButton(true) to allow another save.
                EnableSaveButton(false);
                OnSave(this, args);
            }
        }

        internal void OnCancelClicked(object sender, RoutedEventArgs e)
        {
            ThreeDExpEventArgs args = new ThreeDExpEventArgs(id.eCancel);

            if (OnCancel != null) OnCancel(this, args);
        }

        public void SetFileName(string iFile)
        {
            // Keeps only the name, so "C:\parts\bracket.sldprt" becomes "bracket.sldprt".
            FileInfo fi = new FileInfo(iFile);
            this.tbFilename.Text = fi.Name;
        }

        public void EnableSaveButton(bool iEnable)
        {
            bSave.IsEnabled = iEnable;
        }

        public void SetSaveAsNew(bool p)
        {
            mSaveAsNew = p;
        }
    }
}
