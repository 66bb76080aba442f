/*
 * Holds content items in an ordered list, rejects a duplicate name (compared ignoring case) when
 * an item is added or replaced, and reads and writes the items as a Contents XML element. Load
 * rebuilds the list from XML. It places each loaded item according to its body flags and stored
 * Index, then renumbers Index to match positions. MoveUp and MoveDown rewrite Index values around
 * one item and then re-sort the list. Name lookups, moves and body getters all compare names
 * ignoring case under the invariant culture. Clone copies only the list, so both collections share
 * the same content objects.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Xml;

namespace welnoRen.Model
{	
	/// <summary>
	/// A collection that stores <see cref="Contents.Content"/> objects.
	/// </summary>
	[Serializable]
	public class ContentCollection : IMoveable, ICloneable, IEnumerable
	{
        private const string ContentsElement = "Contents";

        /// <summary>
        /// Backing list whose order is the item order used for saving, enumerating and positional
        /// lookups. After Load, each item's Index equals its position here.
        /// </summary>
        private readonly ArrayList _contents;

        /// <summary>Initializes a new instance of the ContentCollection class.</summary> 
        public ContentCollection()
        {
            _contents = new ArrayList();
        }

        /// <summary>
        /// Wraps the given list without copying it. Only Clone calls this, and it passes a shallow
        /// copy.
        /// </summary>
        private ContentCollection(ArrayList contents)
        {
            _contents = contents;
        }

        /// <summary>Returns the message body content.</summary>
        public Contents.Content GetMessageBody()
        {
            foreach (Contents.Content c in this)
            {
                // The first item with the body flag and without the alternate flag wins, so an
                // item that carries both flags never counts as the main body. Null means no such
                // item exists.
                if (c.MessageBody && !c.AlternateMessageBody) 
                {
                    return c;
                }
            }

            return null;
        }

        /// <summary>Returns the alternate message body content.</summary>
        public Contents.Content GetAlternateMessageBody()
        {
            foreach (Contents.Content c in this)
            {
                // Takes the first item with the alternate flag, whether or not its body flag is
                // also set.
                if (c.AlternateMessageBody)
                {
                    return c;
                }
            }

            return null;
        }
        
        /// <summary>Moves the content down one notch.</summary>
        public void MoveDown(Contents.Content content)
		{
			// The item is matched by name, not by reference, so any item with an equal name
			// ignoring case stands in for the one passed.
			SetXOrders(MoveDirection.Down, content);
		}

		/// <summary>Moves the content up one notch.</summary>
		public void MoveUp(Contents.Content content)
		{
			SetXOrders(MoveDirection.Up, content);
		}

        /// <summary>Moves the content down one notch.</summary>
        public void MoveDown(int index)
        {
            // An index outside 0..Count-1 makes the ArrayList indexer throw
            // ArgumentOutOfRangeException before any Index value is touched.
            MoveDown(this[index]);
        }

        /// <summary>Moves the content up one notch.</summary>
        public void MoveUp(int index)
        {
            MoveUp(this[index]);
        }

        /// <summary>Adds a new content object to the collection.</summary>
        public int Add(Contents.Content content)
		{
            if (content != null)
            {
                string name = content.Name;
                // The name lookup ignores case, so adding an item named "body" while "Body" exists
                // is refused.
                if (this[name] != null)
                {
                    throw Common.ResourceException("ErrContentNamePresent");
                }

                // Returns the position ArrayList.Add gave the item, which equals the Count before
                // adding.
                return _contents.Add(content);
            }
            else
            {
                throw new ArgumentException();
            }
		}

        /// <summary>Inserts a new content object to the collection.</summary>
        public void Insert(int index, Contents.Content content)
		{
			// Places the item at index and shifts later items up by one. No null or name check is
			// made here; Load uses this to put an item ahead of a chosen position.
			_contents.Insert(index, content);
		}

		/// <summary>Gets or sets the content at the specifed index.</summary>
		public Contents.Content this[int index]
		{
		    get
		    {
		        return (Contents.Content) _contents[index];
		    }
		    set
            {
                // Null is refused, and any other entry already using the new item's name makes the
                // set fail. The entry being replaced may keep its own name.
                if (value == null)
                {
                    throw new ArgumentNullException();
                }

			    string name = value.Name;
			    foreach (Contents.Content c in this)
			    {
                    // The entry being replaced may keep its name; any other entry may not.
                    if (string.Compare(name, c.Name, true, CultureInfo.InvariantCulture) == 0 && _contents.IndexOf(c) != index)
                    {
                       throw Common.ResourceException("ErrContentNamePresent");
                    }
                }
			    _contents[index] = value;
            }
        }

        /// <summary>Gets or sets the content with the specifed name.</summary>
        public Contents.Content this[string name]
        {
            get
            {
                // Returns the first match under an invariant, case-insensitive compare, or null
                // when no name matches.
                foreach (Contents.Content c in this)
                {
                    if (string.Compare(c.Name, name, true, CultureInfo.InvariantCulture) == 0)
                    {
                        return c;
                    }
                }

                return null;
            }
            set
            {
                // Finds the first position whose name matches a non-empty name, then hands off to
                // the integer indexer, so the same null and duplicate checks apply. The stored
                // item may carry a different name from the one looked up.
                int index = -1;
                for (int i = 0; i < Count; i++)
                {
                    if (string.Compare(this[i].Name, name, true, CultureInfo.InvariantCulture) == 0 &&
                        !string.IsNullOrEmpty(name))
                    {
                        index = i;
                        break;
                    }
                }

                // An unknown, null or empty name changes nothing and raises no error.
                if (index == -1)
                {
                    return;
                }

                this[index] = value;
            }
        }

		/// <summary>Removes an item from the collection.</summary>
		public void Remove(object o)
		{
			// ArrayList.Remove drops the first item equal to o and does nothing when no item is
			// equal.
			_contents.Remove(o);
		}

		/// <summary>Removes the content with the specified name.</summary>
		public void Remove(string ID)
		{
			// An unknown name makes the lookup yield null, which is then passed on to
			// Remove(object).
			Remove(this[ID]);
		}

        /// <summary>Number of content in the collection.</summary>
        public int Count
        {
            get { return _contents.Count; }
		}

		/// <summary>Clears the collection.</summary>
		public void Clear()
		{
			_contents.Clear();
		}

        internal void Save(XmlElement parent)
        {
            XmlHelper helper = new XmlHelper(parent);
            // XmlHelper supplies the Contents element. Each item then writes itself under that
            // element in current list order, and the element is appended to parent.
            XmlElement contents = (XmlElement) helper.Rebuild(ContentsElement);
            foreach (Contents.Content c in this)
            {
                c.Save(contents);
            }
            parent.AppendChild(contents);
        }

        internal bool Load(XmlNode node)
        {
			// Sanity check.
            XmlElement parent = node as XmlElement;
			// A node that is not an element returns false and leaves the current items in place.
			// Past this check, the existing items are discarded before loading.
			if (parent == null)
			{
				return false;
            }

            Clear();

            if (parent.HasChildNodes)
            {
                // Text, comments and other non-element children are skipped, as are elements that
                // LoadContent fails to load.
                foreach (XmlNode child in parent.ChildNodes)
                {
                    XmlElement oElem = child as XmlElement;
                    if (oElem == null)
                    {
                        continue;
                    }

                    Contents.Content content = LoadContent(oElem);

                    if (content != null)
                    {
                        try
                        {
                            // Placement walks the existing items and stops at the first position
                            // where the new item belongs. Insert puts it in front of item i. Add
                            // appends it when i is the last item and no earlier stop was found.
                            if (Count > 0)
                            {
                                for (int i = 0; i < Count; i++)
                                {
                                    Contents.Content c = this[i];
                                    // When item i is an alternate body, a main body goes in front
                                    // of it and any other non-alternate item moves on. A new
                                    // alternate goes in front only when it has a stored Index and
                                    // item i has Index -1; otherwise it moves on.
                                    if (c.AlternateMessageBody)
                                    {
                                        if (content.MessageBody && !content.AlternateMessageBody)
                                        {
                                            Insert(i, content);
                                            break;
                                        }
                                        
                                        if (!content.AlternateMessageBody)
                                        {
                                            if (i + 1 == Count)
                                            {
                                                Add(content);
                                                break;
                                            }
                                            continue;
                                        }

                                        if (content.Index == -1)
                                        {
                                            if (i + 1 == Count)
                                            {
                                                Add(content);
                                                break;
                                            }
                                            continue;
                                        }

                                        if (c.Index != -1)
                                        {
                                            if (i + 1 == Count)
                                            {
                                                Add(content);
                                                break;
                                            }
                                            continue;
                                        }
                                        
                                        Insert(i, content);
                                        break;
                                    }

                                    // Item i is a main body here, because every alternate case
                                    // above ends in break or continue. An item without the body
                                    // flag moves past it. A new body goes in front only when it
                                    // has a stored Index and item i has Index -1.
                                    if (c.MessageBody)
                                    {
                                        if (!content.MessageBody)
                                        {
                                            if (i + 1 == Count)
                                            {
                                                Add(content);
                                                break;
                                            }
                                            continue;
                                        }

                                        if (content.Index == -1)
                                        {
                                            if (i + 1 == Count)
                                            {
                                                Add(content);
                                                break;
                                            }
                                            continue;
                                        }

                                        if (c.Index != -1)
                                        {
                                            if (i + 1 == Count)
                                            {
                                                Add(content);
                                                break;
                                            }
                                            continue;
                                        }
                                        
                                        Insert(i, content);
                                        break;   
                                    }

                                    // Item i is a regular item, and any new item flagged as a body
                                    // goes in front of it.
                                    if (content.MessageBody)
                                    {
                                        Insert(i, content);
                                        break;
                                    }
                                
                                    // A new item with Index -1 goes straight to the end, after
                                    // every item already placed, without looking further.
                                    if (content.Index == -1)
                                    {
                                        Add(content);
                                        break;  
                                    }

                                    // An item with a stored Index goes before the first regular
                                    // item with Index -1, and otherwise by ascending Index. For
                                    // example, with regular items at Index 0 and 3, a new item at
                                    // 2 passes 0 at i = 0 and is inserted before 3 at i = 1,
                                    // giving 0, 2, 3.
                                    if (c.Index == -1)
                                    {
                                        Insert(i, content);
                                        break;
                                    }

                                    if (content.Index < c.Index)
                                    {
                                        Insert(i, content);
                                        break;
                                    }

                                    // At the last item every branch places the new item, so each
                                    // loaded item lands somewhere unless an exception is thrown.
                                    if (i + 1 == Count)
                                    {
                                        Add(content);
                                        break;
                                    }
                                }
                            }
                            else
                            {
                                // The first item into an empty list is appended without any
                                // ordering checks.
                                Add(content);
                            }
                        }
                        catch (ArgumentException)
                        {
                            // Nothing to do here since the error
                            // is already reported.
                        }
                    }
                }

                // Renumbers Index to the final positions, so stored Index values only steer
                // placement and are then replaced. This runs only when the element had children.
                BuildIndices();
            }
            
			// Looks ok to me!
			return true;
		}

        /// <inheritdoc />
        public object Clone()
        {
            // ArrayList.Clone is a shallow copy. Adding or removing items affects one collection
            // only, but both hold the same content objects, so changes to an item, including its
            // Index, show in both.
            return new ContentCollection((ArrayList) _contents.Clone());
        }

        /// <inheritdoc />
        public IEnumerator GetEnumerator()
        {
            // Enumerates the backing list directly. Changing the collection during a foreach over
            // it makes the ArrayList enumerator throw InvalidOperationException.
            return _contents.GetEnumerator();
        }

        private static Contents.Content LoadContent(XmlElement oElem)
        {
            FileContentType fileContentType = Contents.Content.GetFileContentType(oElem.GetAttribute("type"));
            
            // Http and Personalized get their own classes, and every other type value loads as a
            // plain FileContent.
            switch (fileContentType)
			{
                case FileContentType.Http:
					Contents.HttpContent httpContent = new Contents.HttpContent();
					// A failed Load returns null, and the caller then skips this element.
					if (!httpContent.Load(oElem))
                    {
						return null;
                    }
                    return httpContent;
				case FileContentType.Personalized:
					Contents.PersonalizedContent personalizedContent = new Contents.PersonalizedContent();
					if (!personalizedContent.Load(oElem))
                    {
						return null;
                    }
                    return personalizedContent;
                default:
					Contents.FileContent fileContent = new Contents.FileContent();
					if (!fileContent.Load(oElem))
                    {
						return null;
                    }
                    return fileContent;
			}
		}

        private void BuildIndices()
        {
            for (int i = 0; i < Count; i++)
            {
                // Sets each item's Index to its position, so three items get 0, 1 and 2.
                this[i].Index = i;
            }
        }
        
        /// <summary>
        /// Moving down walks from the top and gives each item before the target its position as
        /// Index. The target and the item after it then swap positions in their Index values, and
        /// later items keep their current Index. Moving up is the mirror walk from the bottom.
        /// </summary>
        private void SetXOrders(MoveDirection direction, Contents.Content content)
		{
			// Look up for the content we need to move.
			if (direction == MoveDirection.Down)
            {
				// Move down action.
				for (int i = 0; i < Count; i++)
                {
					Contents.Content c1 = this[i];
					if (string.Compare(c1.Name, content.Name, true, CultureInfo.InvariantCulture) == 0)
					{
						// Look at the next content.
						if (i + 1 < Count)
                        {
							// Switch indexes in the content objects.
							Contents.Content c2 = this[i + 1];
							
							// For a target at position 1 of four items, Down gives item 0 Index 0,
							// the target Index 2 and the old item 2 Index 1. Item 3 keeps its
							// Index.
							c1.Index = i + 1;
							c2.Index = i;

							break;
						}
						// The target is last, so there is nothing below to swap with. The loop
						// simply ends, having renumbered only the items above it.
						continue;
                    }
                    c1.Index = i;
                }
            }
            else
			{
				// Move up action.
				// Look up for the content we need to move.
				for (int i = Count - 1; i >= 0; i--)
				{
					Contents.Content c1 = this[i];
					if (string.Compare(c1.Name, content.Name, true, CultureInfo.InvariantCulture) == 0)
					{
						// Is this the first?
						if (i > 0)
						{
							// Nope, switch xOrders with the first one above it.
							Contents.Content c2 = this[i - 1];

							// For a target at position 2 of four items, Up gives item 3 Index 3,
							// the target Index 1 and the old item 1 Index 2. Item 0 keeps its
							// Index.
							c1.Index = i - 1;
							c2.Index = i;
							break;
						}
						// The target is first, so no swap happens and only the items below it have
						// been renumbered.
						continue;
					}
					c1.Index = i;
				}
			}

			// Sort the collection.
			_contents.Sort();
		}
	}
}
