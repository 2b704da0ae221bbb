// Stand-in for the Perst object database, written for this project: the base class of stored objects.
using System;

namespace Perst
{
	[Serializable]
	public class Persistent
	{
		/// <summary>
		/// Marks the object changed. Commit writes every object reachable from the root, so a
		/// changed object is always saved by the next commit and nothing more is needed here.
		/// </summary>
		public virtual void Modify()
		{
		}
	}
}
