/*
 * Carries a connection, a percentage and a message for progress notifications.
 */
namespace Jalvinor.Devices.Connection
{
	using System;

	/// <summary>
	/// Defines the event arguments passed during reporting progress events.
	/// </summary>
	public class ProgressEventArgs : EventArgs
	{
		/// <summary>
		/// Connection that generated the event
		/// </summary>
		public BaseConnection Connection;
		/// <summary>
		/// Percentage completed
		/// </summary>
		public int Percent;
		/// <summary>
		/// Message
		/// </summary>
		public string Message;

		/// <summary>
		/// Initializes a new instance of the <see cref="ProgressEventArgs"/> class.
		/// </summary>
		/// <param name="connection">The connection.</param>
		/// <param name="percent">The percent.</param>
		/// <param name="text">The text.</param>
		public ProgressEventArgs(BaseConnection connection, int percent, string text)
		{
			this.Connection = connection;
			// The value is stored as given, with no range check.
			this.Percent = percent;
			this.Message = text;
		}
	}

}
