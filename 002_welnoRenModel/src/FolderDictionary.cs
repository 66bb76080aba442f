/*
 * Provides two folder container types: a dictionary of folders keyed by a 64-bit id, whose
 * constructors pass straight to the base class, and a read-only wrapper over a folder list.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace welnoRen.Model
{
	public class FolderDictionary : Dictionary<Int64, Folder>
	{
		public FolderDictionary() { }
		public FolderDictionary(Int32 capacity) : base(capacity) { }
		public FolderDictionary(IDictionary<Int64, Folder> dictionary) : base (dictionary) { }
	}

	public class FolderCollection : ReadOnlyCollection<Folder>
	{
		public FolderCollection(IList<Folder> list) : base(list) { }
	}
}
