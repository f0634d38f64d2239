/*
 * Carries the tab that was clicked to handlers of a tab strip's click event. The tab is fixed when
 * the object is constructed, and handlers read it through the read-only ClickedTab property.
 */
using System;

namespace Leopard.WinForms.Base.MdiTabStrip
{
    /// <summary>
    /// Event arguments for the Clicked event.
    /// </summary>
    public class MdiTabStripTabClickedEventArgs : EventArgs
    {
        // ********************************************************************
        #region Constructors

        public MdiTabStripTabClickedEventArgs(MdiTab tabItem)
        {
            // The tab is stored as given, without a null check.
            _tab = tabItem;
        }   // MdiTabStripTabClickedEventArgs

        #endregion // Constructors


        // ********************************************************************
        #region Public Properties

        /// <summary>
        /// The tab that was clicked
        /// </summary>
        public MdiTab ClickedTab
        {
            // Returns the same tab that was passed to the constructor.
            get { return _tab; }
        }   // ClickedTab

        #endregion // Public Properties


        // ********************************************************************
        #region Private Fields

        private MdiTab _tab;

        #endregion // Private Fields
    }
}
