namespace _veltavo.org.messaging.OutlookGlue
{
	/// <summary>
	/// A click on a button the glue added; caption is the button's caption.
	/// </summary>
	public delegate void dButtonClick(string caption, ref bool CancelDefault);
}
