namespace Jalvinor.CF.OTDR.Logic
{
	/// <summary>
	/// Handler for notifications that an object value has been replaced.
	/// </summary>
	public delegate void ObjectChangedEventHandler(object sender, ObjectChangedEventArgs e);
}
