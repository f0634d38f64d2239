using System;
using System.Windows.Forms;


namespace Leopard.WinForms.Base
{
	/// <summary>
	/// Provides data for the date events of a month calendar.
	/// </summary>
	public class MonthCalendarEventArgs : EventArgs
	{
		/// <summary>
		/// Gets the selected date.
		/// </summary>
		public DateTime SelectedDate;
	
		/// <summary>
		/// Initializes a new instance of the MonthCalendarEventArgs class.
		/// </summary>
		public MonthCalendarEventArgs(DateTime iDate)
		{
		  // Holds the date passed in by whoever raises the event.
		  SelectedDate = iDate;
		}
	}
}
