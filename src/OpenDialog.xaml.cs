namespace eDrawings3DExperience
{
    using System;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.IO;
    using System.Reflection;
    using System.Windows;
    using System.Windows.Controls;
    using _3DExp;

    public partial class OpenDialog : UserControl
    {
        private CSData theData; // This is the representation of the file system where we will put our found documents

        public static string GetViewerDir() // This is the location of the application, because we use the application exe
        {
            return Path.GetDirectoryName(Assembly.GetEntryAssembly().Location); // in several places.
        }

        public event ThreeDExpEventHandler Search;

        // The public eventhandler declaration statements which allow us to hook up and take delegate actions when the events occur.
        public event ThreeDExpEventHandler Open;

        // This is the public signature which lets us have the object we browse for, or cancel the browsing action altogether
        public event ThreeDExpEventHandler CloseDialog;
        public event ThreeDExpEventHandler DeleteObject;

        // These are public properties to help convert our data into the native model of the .NET Framework
        public CSData Data
        {
            get => theData;
            set => theData = value;
        }

        public ObservableCollection<CSFile> RootNodes => theData.RootNodes;
        public ObservableCollection<CollabSpaceInfo> CSColl => mCSColl;

        // These are the patterns to restrict our searches for documents

        private string AssemblyTypePattern = "SW eDrawings Assembly,SW Assembly Family,SW eDrawings Markup";

        private string DrawingTypePattern = "SW eDrawings Drawing,SW Drawing,ACAD Drawing,ACAD Assembly";

        private string PartTypePattern = "SW eDrawings Part,SW Component Family";

        private string eDrawingsFormats = "SW eDrawings Assembly,SW eDrawings Part,SW eDrawings Drawing,SW eDrawings Markup";

        private string SolidworksFormats = "SW Assembly Family,SW Component Family,SW Drawing";

        private string DraftSightFormats = "ACAD Drawing,ACAD Assembly";


        // Here are additional data types we use internally to mapulate or facilitate the data in this dialog
        private ObservableCollection<CollabSpaceInfo> mCSColl = new ObservableCollection<CollabSpaceInfo>();

        public OpenDialog()
        {
            Search = null;
            Open = null;
            theData = new CSData();
            InitializeComponent();
            // The preselected "Newest on Top" came before ResultsList existed; apply it now.
            OnChangeSort(this, null);
        }


        private void OnSearchClicked(object sender, RoutedEventArgs e) // Search Button Handler
        {
            // The buttons stay disabled until the host calls EnableButtons; nothing in this class
            // enables them again.
            DisableButtons();
            // Arguments go by position: the pattern, the space name, then a comma-separated list
            // of formats.
            Collection<string> nArgs = new Collection<string>();

            // Prepare each of the search inputs 1) Free text which we then interpret as an open-ended wildcard search
            // Like "roo" will match with "rooster","rooney",etc.
            string txt = bPattern.Text;

            // Text that already ends in "*" is passed as typed, and an empty box becomes "*".
            if (!txt.EndsWith("*")) txt += "*";

            nArgs.Add(txt);

            // 2) CS to search over
            CollabSpaceInfo space = (CollabSpaceInfo)cbbCSList.SelectedValue;
            // Relies on SetCollaborativeSpaces, which selects the first entry. With that entry
            // selected, the catch-all name is sent as the space.
            nArgs.Add(space.Name);

            // 3) The file format list selection
            string fileFormats = eDrawingsFormats + "," + SolidworksFormats + "," + DraftSightFormats;
            switch (FormatList.SelectedIndex)
            {
                case 0: break;                        // Select a Format
                case 1: fileFormats = eDrawingsFormats; break;
                case 2: fileFormats = SolidworksFormats; break;
                case 3: fileFormats = DraftSightFormats; break;
                case 4: fileFormats = AssemblyTypePattern; break;
                case 5: fileFormats = PartTypePattern; break;
                case 6: fileFormats = DrawingTypePattern; break;
            }
            nArgs.Add(fileFormats);

            ThreeDExpEventArgs args = new ThreeDExpEventArgs(id.eSearch);
            args.Args = nArgs;
            // Set before the event is raised, so the count and tally written by the handler
            // replace this message rather than being overwritten by it.
            DisplaySearchingMessage();

            if (Search != null) Search(this, args); // Call the API search
        }

        // Interface methods which in this dialog coordinate the web calls
        public void SetCollaborativeSpaces(ref string[] list)
        {
            CSColl.Clear();

            // The catch-all entry always sits at index 0, so it is the default selection. An empty
            // list leaves only this entry.
            CollabSpaceInfo allSpaces = new CollabSpaceInfo();
            allSpaces.Name = "All Collaborative Spaces";
            CSColl.Add(allSpaces);

            foreach (string s in list)
            {
                CollabSpaceInfo space = new CollabSpaceInfo();
                space.Name = s;
                CSColl.Add(space);
            }

            cbbCSList.ItemsSource = CSColl;
            cbbCSList.SelectedIndex = 0;
        }

        public string GetCurrentCS()
        {
            CollabSpaceInfo sel = cbbCSList.SelectedValue as CollabSpaceInfo;

            if (sel != null) return sel.Name;
            // Falls back to the same name as the catch-all entry.
            return "All Collaborative Spaces";
        }

        // Interface methods to manipulate the data before or after search calls and responses

        // Clear a caches
        public void ClearCS()
        {
            // Empties the bound collection in place and resets NodeCount.
            theData.Clear();
            ResultsList.ItemsSource = theData.RootNodes;
        }

        // Called once per file, from each response (see ThreeDExpSample), we insert each wrapper into our
        // data structure that we bind to on our UI.
        public void AddToCSFiles(SWFileInfoWrapper iW)
        {
            theData.Insert(iW);
            ResultsList.ItemsSource = theData.RootNodes;
            // Updated per file, so the count rises while results arrive; ResultsTxt stays hidden
            // until UpdateSearchTally.
            ResultsCount.Text = theData.RootNodes.Count.ToString();
        }

        // Here are UI alteration routines for messaging that are crafted to our calling methods in ThreeDExpSample.cs
        public void DisplaySearchingMessage()
        {
            ResultsCount.Text = "Searching...";
            ResultsTxt.Visibility = Visibility.Hidden;
        }

        // After the search we display the number of results
        public void UpdateSearchTally()
        {
            ResultsTxt.Visibility = Visibility.Visible;
            ResultsCount.Text = theData.RootNodes.Count.ToString();
        }

        // Called when Open is clicked.
        private void OpenFile(object sender, RoutedEventArgs e)
        {
            object sel = ResultsList.SelectedItem;

            // With no selection nothing is sent and the buttons stay enabled.
            if (sel == null) return;

            DisableButtons();

            CSFile fi = (CSFile)sel;
            Collection<string> nArgs = new Collection<string>();
            nArgs.Add(fi.BusId);

            ThreeDExpEventArgs args = new ThreeDExpEventArgs(id.eOpen);

            args.Args = nArgs;
            if (Open != null) Open(this, args);
        }

        // Provide for a responsive way to cancel this dialog
        private void CancelSearchDialog(object send, RoutedEventArgs e)
        {
            ThreeDExpEventArgs args = new ThreeDExpEventArgs(id.eCancel);
            // An empty list rather than null, so handlers can read Args without a null check.
            args.Args = new Collection<string>();
            if (CloseDialog != null) CloseDialog(this, args);
        }

        // Post search updates of thumbnail and sort as the user chooses column to sort over
        public void UpdatePreviews(SWFileInfoWrapper[] wrappers)
        {
            theData.UpdateAllPreviews(wrappers);
        }

        public void OnChangeSort(object sender, SelectionChangedEventArgs e)
        {
            // SelectionChanged fires while InitializeComponent parses the preselected sbNM item.
            // ResultsList comes later in the XAML and does not exist yet, so the handler must
            // return until it does.
            if (ResultsList == null) return;

            // Options are told apart by the x:Name of the selected ComboBoxItem, so these names
            // must match the XAML.
            string name = (ComboBox_Date.SelectedItem as ComboBoxItem).Name;
            if (name == "sbNM") // Default is "Newest on Top"
            {
                // Cleared first so exactly one sort key is active. The property names must match
                // CSFile's LMDT and Name.
                ResultsList.Items.SortDescriptions.Clear();
                // Sorting changes only the ListView's view; rootNodes keeps insertion order, which
                // UpdateAllPreviews relies on. LMDT is used rather than the Date string because a
                // DateTime orders by time, not by text.
                ResultsList.Items.SortDescriptions.Add(new SortDescription("LMDT", ListSortDirection.Descending));
            }
            else if (name == "sbOM") // "Newest on bottom"
            {
                ResultsList.Items.SortDescriptions.Clear();
                ResultsList.Items.SortDescriptions.Add(new SortDescription("LMDT", ListSortDirection.Ascending));
            }
            else if (name == "sbAN")  // "Name A-Z"
            {
                ResultsList.Items.SortDescriptions.Clear();
                ResultsList.Items.SortDescriptions.Add(new SortDescription("Name", ListSortDirection.Ascending));
            }
            else if (name == "sbDN") // Name Z-A
            {
                ResultsList.Items.SortDescriptions.Clear();
                ResultsList.Items.SortDescriptions.Add(new SortDescription("Name", ListSortDirection.Descending));
            }
        }

        // Block the user from changing the state while a search, open or delete is in progress
        public void DisableButtons()
        {
            bSearch.IsEnabled = false;
            bOpen.IsEnabled = false;
            // Cancel is disabled too, so the dialog cannot be closed until EnableButtons runs. The
            // Delete menu item is not affected.
            bCancel.IsEnabled = false;
        }

        // Called from ThreeDExpSample after a success search or download.
        public void EnableButtons()
        {
            bSearch.IsEnabled = true;
            bOpen.IsEnabled = true;
            bCancel.IsEnabled = true;
        }

        // Shows the message displayed before any search has been made
        public void DisplayInitialMessage()
        {
            ResultsCount.Text = "Search for the document you want to open.";
            ResultsTxt.Visibility = Visibility.Hidden;
        }

        // Enables Delete in the context menu of the results list only for documents that may be deleted
        private void OnContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
            if (miDelete != null)
            {
                CSFile fi = (CSFile)ResultsList.SelectedItem;

                // With no selection, miDelete keeps its state from the last opening;
                // OnDocumentDelete then returns without acting.
                if (fi != null)
                {
                    ResultsList.SelectedItem = fi;

                    if (fi.IsOKToDelete)
                    {
                        miDelete.IsEnabled = true;
                    }
                    else
                    {
                        miDelete.IsEnabled = false;
                    }
                }
            }
        }

        private void OnDocumentDelete(object sender, RoutedEventArgs e)
        {
            object sel = ResultsList.SelectedItem;

            if (sel == null) return;

            DisableButtons();

            CSFile fi = (CSFile)sel;
            Collection<string> nArgs = new Collection<string>();
            nArgs.Add(fi.BusId);

            ThreeDExpEventArgs args = new ThreeDExpEventArgs(id.eDelete);
            args.Args = nArgs; // and then response to delete of an object causes the deleteObject Event to fire.
            if (DeleteObject != null) DeleteObject(this, args);
        }
    }

    /// <summary>
    /// Raises PropertyChanged on Name so combo boxes showing it through DisplayMemberPath follow
    /// renames.
    /// </summary>
    public class CollabSpaceInfo : INotifyPropertyChanged
    {
        private string mName;

        public string Name
        {
            get => mName;
            set
            {
                mName = value;
                OnPropertyChanged("Name");
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }

    public class CSFile : INotifyPropertyChanged
    {
        // This is the data type we use as an internal representation of data we receive back from our web calls
        public delegate void DeleteEvtHandler(CSFile iSender);

        // These are the tags within the CSFile data type that we identify as special and for which we supply a delegate
        // for action.  See contents below
        private string mBusId;
        private string mName;
        private string mStatus;
        private string mImage;
        private string mDate;
        private DateTime mDateTime;
        private string mCS;
        private string mDirname, mFilename;
        private int mSearchListIndex;
        private string mLockedBy;
        private string mTitle;

        // A special flag
        private bool mIsOKToDelete;

        public DeleteEvtHandler mDeleteHandler;

        // Standard tags such as file name, last modification and the preview image

        // The title tag will be compared with SW suffixes listed in group labeled mIsOKToDelete
        // mIsOKToDelete is true when the dlete option should be included when we call the 'right click'
        // context menu on a document in the Browse Dialog.
        public string Title
        {
            get => mTitle;
            set
            {
                mTitle = value;
                OnPropertyChanged("Title");
                // Delete is offered only for eDrawings files, judged by the title's extension
                // compared upper-cased: "bracket.eprt" gives true, "bracket.sldprt" false. Title
                // must not be null, since Path.GetExtension returns null for null and ToUpper
                // would then throw.
                string ext = Path.GetExtension(mTitle).ToUpper();
                if (ext == ".EPRT" || ext == ".EASM" || ext == ".EDRW")
                    IsOKToDelete = true;
                else
                {
                    IsOKToDelete = false;
                }
            }
        }

        // Coming back from the web when we search there is the (all-important) objectID for the document that we pass back to
        // this dialog.  This is how we will open the correct document for the user if he chooses one from the File browser.
        public string LockedBy
        {
            get => mLockedBy;
            set
            {
                mLockedBy = value;
                OnPropertyChanged("LockedBy");
            }
        }

        /// <summary>
        /// The document id, passed as the only argument of the Open and Delete events.
        /// </summary>
        public string BusId
        {
            get => mBusId;
            set
            {
                mBusId = value;
                OnPropertyChanged("BusId");
            }
        }


        // The index in the results list which never changes but that can be used to identify the
        // object based solely on the position in the BOTTOM area on the visible Browse dialog
        // and not any other property per se.  We choose incremental 0 through N where N is the number
        // of results from the search.
        public int SearchListIndex
        {
            get => mSearchListIndex;
            set
            {
                mSearchListIndex = value;
                OnPropertyChanged("SearchListIndex");
            }
        }

        // Path and folder where item is located inside of searched CS
        public string Dirname
        {
            get => mDirname;
            set
            {
                mDirname = value;
                OnPropertyChanged("Dirname");
            }
        }

        public string Filename
        {
            get => mFilename;
            set
            {
                mFilename = value;
                OnPropertyChanged("Filename");
            }
        }

        public string Name
        {
            get => mName;
            set
            {
                mName = value;
                OnPropertyChanged("Name");
            }
        }

        public string Status
        {
            get => mStatus;
            set
            {
                mStatus = value;
                OnPropertyChanged("Status");
            }
        }

        public string Thumbnail
        {
            get => mImage;
            set
            {
                mImage = value;
                OnPropertyChanged("Thumbnail");
            }
        }

        /// <summary>
        /// Date is a display string set only by the constructor; setting LMDT does not change it.
        /// </summary>
        public string Date
        {
            get => mDate;
            set
            {
                mDate = value;
                OnPropertyChanged("Date");
            }
        }


        // The LMDT reps LastModification Date/Time all bound to the corresponding time returned
        // from our web/API search call

        // Note that LMDT, the DateTime datatype, is used for sorting purposes. So whenver the user
        // chooses to sort by name or by date, then re-sorts the data. The re-sorts occur autoatically
        // because of the way we bind and use notifications.
        public DateTime LMDT
        {
            get => mDateTime;
            set
            {
                mDateTime = value;
                OnPropertyChanged("LMDT");
            }
        }

        /// <summary>
        /// The setter raises no PropertyChanged, so the space column shows a value only if it is
        /// set before the item is bound. Insert sets it before adding the item.
        /// </summary>
        public string CS
        {
            get => mCS;
            set => mCS = value;
        }

        public bool IsOKToDelete
        {
            get => mIsOKToDelete;
            set
            {
                mIsOKToDelete = value;
                OnPropertyChanged("IsOKToDelete");
            }
        }

        private void Delete(object sender, RoutedEventArgs e)
        {
            if (this.mDeleteHandler != null)
                this.mDeleteHandler(this);
        }

        public CSFile csfile => this;

        public CSFile()
        {
            this.mName = "NO NAME";
        }

        // Constuctor
        public CSFile(string name, string status, string img, DateTime date, DeleteEvtHandler iDelHandler)
        {
            this.mName = name;
            this.mStatus = status;
            this.mImage = img;
            // Formatted with the current culture and used for display only; sorting uses LMDT.
            this.mDate = date.ToLocalTime().ToString();
            this.mDeleteHandler = iDelHandler;
        }
        public event PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }

    // Class CSData
    // Is a data collection that implements INotifyPropertyChanged interface
    // It contains and ObserveableCollection of CSFile
    // it gives us all the methods needed to handle our data sets that come from the web request.
    public class CSData : INotifyPropertyChanged
    {
        // Here is the internal representation of our objectid, preview image and all other data we received from the API call.
        private ObservableCollection<CSFile> rootNodes;

        // Our special searchCount that starts from zero for every search.
        private int dataItemsCount;

        public ObservableCollection<CSFile> RootNodes => rootNodes;

        // We keep the number of search results to easily post the total
        public int NodeCount
        {
            get => dataItemsCount;

            private set
            {
                dataItemsCount = value;
                OnPropertyChanged("NodeCount");
            }
        }

        // We keep track of the current node a user may have selected.
        private CSFile curNode;

        public CSFile SelectedNode
        {
            get => curNode;
            set
            {
                curNode = value;
                OnPropertyChanged("SelectedNode");
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        public CSData()
        {
            rootNodes = new ObservableCollection<CSFile>();
            dataItemsCount = 0;
            curNode = null;
        }

        // This is the core routine to pull out each METADATA element from the web call.  The web call returns a SW File Info Object.
        // The SW Framework then takes those elements we queried inside our search and binds them to our UI rendition in the Browse Dialog
        public void Insert(SWFileInfoWrapper iWrapper)
        {
            string title = null;
            string modif = null;
            string lockedby = null;
            string img = null;
            string date = null;
            string time = null;
            string cs = null;
            string name = null;
            string imgpath = null;
            string endpointimg = null;

            // We inherit a wrapper from our calling routine, and using the Wrapper.GetProperty method call
            // we extract the data elements we want to bind.
            iWrapper.GetProperty("name", ref name);
            iWrapper.GetProperty("title", ref title);
            iWrapper.GetProperty("_SyncStatus", ref modif);
            iWrapper.GetProperty("_PreviewImageFile", ref img);
            iWrapper.GetProperty("_PreviewURL", ref endpointimg);
            iWrapper.GetProperty("_LMdate", ref date);
            iWrapper.GetProperty("_LMtime", ref time);
            iWrapper.GetProperty("_CS", ref cs);

            // The date and time are joined with a GMT suffix, so DateTime.Parse reads them as UTC
            // and returns local time. If either part is missing or unreadable, FormatException is
            // thrown before the file is added, and the list and NodeCount stay unchanged. Parse
            // alone would take a lone time as today and a lone date as midnight.
            if (string.IsNullOrWhiteSpace(date) || string.IsNullOrWhiteSpace(time))
                throw new FormatException("The document's date or time is missing.");
            string aggDateTime = date + " " + time + " GMT";
            DateTime lastModified = DateTime.Parse(aggDateTime);

            // Pick the preview image, or a default icon for the file type.
            SetPreviewImage(title, img, out imgpath);

            // now create a CSFile and add it to the list we pass to our UI for rendering
            // The last parameter is our delete event handler that is wired up in our CSFile data type
            CSFile nf = new CSFile(name, modif, imgpath, lastModified, null);
            nf.BusId = iWrapper.GetProperty("oid");
            nf.CS = cs;
            nf.LMDT = lastModified;
            // NodeCount is read before the increment at the end, so indices run 0, 1, 2, ... in
            // arrival order and restart at 0 after Clear.
            nf.SearchListIndex = NodeCount;
            nf.Title = title;

            // A whitespace-only value counts as unlocked, the same as a missing one.
            lockedby = iWrapper.GetProperty("_LockedBy");

            // We also show the locked vs. unlocked status of the document we found.
            // Remember that user cannot download, edit, make changes to, etc. a locked document,
            // so he should not be allowed to select it.
            if (string.IsNullOrWhiteSpace(lockedby))
            {
                nf.LockedBy = "Unlocked";
            }
            else
            {
                nf.LockedBy = "Locked by: " + lockedby;
            }

            this.rootNodes.Add(nf); // finally add to display
            NodeCount++; // update count of nodes
        }

        // Uses the preview image when there is one, otherwise a default icon matching the file type.
        private void SetPreviewImage(string title, string preview, out string img)
        {
            // preview must not be null, since its Length is read. When preview is empty, title
            // must not be null either, for the same reason as in CSFile.Title.
            string path = OpenDialog.GetViewerDir();
            // Handle preview image 
            if (preview.Length <= 0)
            {
                string ext = Path.GetExtension(title).ToUpper();

                // Extensions compare upper-cased, so "frame.sldasm" matches .SLDASM and gets
                // assembly.png. Any extension not listed falls back to part.png.
                if (ext == ".SLDPRT" || ext == ".EPRT")
                    img = path + @"\GraphicsResources\part.png"; // The icons live in a folder beside the exe.
                else if (ext == ".SLDASM" || ext == ".EASM")
                    img = path + @"\GraphicsResources\assembly.png";
                else if (ext == ".SLDDRW" || ext == ".EDRW" || ext == ".DWG" || ext == ".DXF")
                    img = path + @"\GraphicsResources\drawing.png";
                else
                    img = path + @"\GraphicsResources\part.png";
            }
            else img = preview;
        }


        // Clears cache of the results.
        public void Clear()
        {
            // NodeCount goes back to 0 as well, and its setter raises PropertyChanged. Clear
            // before each search so positions line up with the next preview update.
            this.rootNodes.Clear();
            NodeCount = 0;
        }

        // We take a second set of wrappers back from the server that carry the thumbnails, if any can be found.
        // We match positionally, the original search with this update routine; the sort and the binding
        // handle the displayed order for us.
        public void UpdateAllPreviews(SWFileInfoWrapper[] wrappers)
        {
            // Matching is by position: entry i of wrappers updates rootNodes[i]. This holds only if
            // wrappers come in the same order as the Insert calls since the last Clear. wrappers must
            // not be longer than rootNodes, or the index throws ArgumentOutOfRangeException.
            for (int i = 0; i < wrappers.Length; i++)
            {
                string title = null;
                string preview = null;
                string img = null;

                wrappers[i].GetProperty("_PreviewURL");

                // Only thumbnails that still show a default icon are replaced.
                if (rootNodes[i].Thumbnail.Contains(@"\GraphicsResources\"))
                {
                    // Only items still showing a default icon get here. Those are recognised by
                    // the GraphicsResources folder that SetPreviewImage builds into their path, so
                    // the two must stay in step. Title is read again so the fallback icon matches
                    // the file type when no preview arrives.
                    wrappers[i].GetProperty("title", ref title);
                    wrappers[i].GetProperty("_PreviewImageFile", ref preview);

                    SetPreviewImage(title, preview, out img);
                    rootNodes[i].Thumbnail = img;
                }
            }
        }
    }
}
