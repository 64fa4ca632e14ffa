namespace eDrawings3DExperience
{
    using System;
    using System.Collections.ObjectModel;

    // The actions that the dialogs pass to the host with each event.
    public enum id
    {
        eSearch,
        eOpen,
        eCancel,
        eDelete,
        eSave
    }

    // The delegate of every event that the dialogs raise.
    public delegate void ThreeDExpEventHandler(object sender, ThreeDExpEventArgs e);

    public class ThreeDExpEventArgs : EventArgs
    {
        private readonly id mId;

        public ThreeDExpEventArgs(id iId)
        {
            mId = iId;
        }

        // Tells the host's handler which action came.
        public id Id => mId;

        // The event's arguments, by position.
        public Collection<string> Args { get; set; }
    }
}
