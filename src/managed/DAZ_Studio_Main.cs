/*
 * Builds the Windows Forms pieces of a plugin window: a read-only debug text window with a shared
 * static instance, a label and a button that read the current character and selected assets from
 * Module1, and tab pages that lay out checkbox-and-picture elements in a grid. Pages keep their
 * elements in m_elements. SetWidth places them in rows and columns using the cell size from
 * SetSize, and selection is pushed to each element's checkbox by unique id. The cliext namespace
 * adapts IEnumerable, ICollection, IDictionary and IList to begin/end/swap style access through
 * iterator objects. ListIterator tracks an integer offset into a ListWrapper.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using System.Runtime.CompilerServices;
using Microsoft.VisualC.StlClr.Generic;

/// <summary>
/// Fixed-size dialog holding one read-only, multiline text box; text only ever grows through
/// AddText.
/// </summary>
public class DebugWindowClass : MaxCustomControls.MaxForm
{
    TextBox m_textBox;

    public DebugWindowClass()
    {
        // Becomes true only after every control is built. If any step throws, the finally block
        // disposes the half-built form before the exception leaves the constructor.
        bool success = false;

        try
        {
            Text = "ZALLANIA Info Window";

            Width = 400;
            Height = 800;
            // A fixed dialog with no control box has no minimize, maximize or close buttons, so
            // the user cannot resize or close it from its title bar.
            FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            ControlBox = false;

            m_textBox = new TextBox();
            // Slightly smaller than the form's 400 x 800 so the box fits inside the client area at
            // the origin.
            m_textBox.Width = 385;
            m_textBox.Height = 765;
            m_textBox.Location = new System.Drawing.Point(0, 0);
            m_textBox.Multiline = true;
            m_textBox.ReadOnly = true;
            m_textBox.ScrollBars = ScrollBars.Both;

            m_textBox.AppendText("ZALLANIA Info Window...\r\n04.04.2014\r\n");
            m_textBox.AppendText("base Setting: Max 2013\r\n");

            Controls.Add(m_textBox);

            success = true;
        }
        finally
        {
            if (success == false)
            {
                Dispose(true);
            }
        }
    }

    /// <summary>
    /// new string(char*) copies characters up to the first '\0', so message must point at a
    /// null-terminated buffer. The CRLF appended afterward makes each call one line in the box.
    /// </summary>
    unsafe public void AddText(char* message)
    {
        m_textBox.AppendText(new string(message));
        m_textBox.AppendText("\r\n");
    }

    /// <summary>
    /// Shared instance; it stays null until some caller assigns it.
    /// </summary>
    public static DebugWindowClass window = null;
}


/// <summary>
/// One label that summarizes the current character and selected assets. CreateInfo must run before
/// UpdateInfo, because UpdateInfo writes m_label.
/// </summary>
public class MainWindowSelectionInfo
{
    Label m_label;

    public void CreateInfo(Form parent)
    {
        m_label = new Label();
        m_label.Width = 600;
        m_label.Height = 50;
        // Same dark gray as the tab pages built in MainWindowGeneralPage.Create.
        m_label.BackColor = Color.FromArgb(68, 68, 68);
        m_label.ForeColor = Color.White;
        m_label.Location = new System.Drawing.Point(185, 37);
        // Placeholder text until the first UpdateInfo call.
        m_label.Text = "xxx";
        m_label.Padding = new Padding(4, 4, 4, 4);
        // Starts at x 185 and is 600 wide, so its right edge meets the Create button at x 785.
        // Anchoring left and right stretches it as the form widens.
        m_label.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
        parent.Controls.Add(m_label);
    }

    // Show the selection.
    unsafe public void UpdateInfo()
    {
        // A null pointer means no character is chosen. Returning here skips every read below that
        // dereferences character.
        ZALLANIA.CharacterData* character = Module1.getCurrentCharacter();
        if (character == null)
        {
            m_label.Text = "No character chosen";
            return;
        }

        String assets = "";
        ZALLANIA.DataContainer* asset;
        // Asks for selected assets by index until one comes back null. The separator goes only
        // before the second and later names, so assets A and B give "A, B", and no assets leave
        // the string empty.
        for (int i = 0; (asset = Module1.getSelectedAsset(i)) != null; i++)
        {
            assets += (i > 0 ? ", " : "") + new string(Module1.getAttribute(asset, "name"));
        }
        // Two lines joined by CRLF: the character, cloth, cloth material, skin and pose first,
        // then the assets. &character->data passes the address of the embedded data field to
        // getAttribute.
        m_label.Text = "Character: " + new string(Module1.getAttribute(&character->data, "name"))
            + ", Cloth: " + new string(Module1.getCharacterClothName()) + " (" + new string(Module1.getClothMaterialName()) + ")"
            + ", Skin: " + new string(Module1.getCharacterSkinName())
            + ", Pose: " + new string(Module1.getCharacterPoseName())
            + "\r\nAssets: " + assets;
    }
}


/// <summary>
/// Create builds the button. Update shows it only while getCurrentCharacter returns non-null, and a
/// click calls Module1.placeCharacter.
/// </summary>
public class MainWindowPlacementWidget
{
    Button m_button;
    Button m_preview;

    public void Create(Form parent)
    {
        m_button = new Button();
        m_button.Width = 132;
        m_button.Height = 50;
        // Sits at x 785, right after the 600-wide selection label that starts at x 185. It is
        // anchored right so it follows the form's right edge.
        m_button.Location = new System.Drawing.Point(785, 37);

        m_button.Anchor = AnchorStyles.Top | AnchorStyles.Right;
        m_button.Text = "Create";
        m_button.Click += new EventHandler(clicked);

        parent.Controls.Add(m_button);
    }
    /// <summary>
    /// Call after Create, since it writes m_button. Visibility reflects the character state only as
    /// of this call, so it needs calling again when the selection changes.
    /// </summary>
    unsafe public void Update()
    {
        if (Module1.getCurrentCharacter() != null)
        {
            m_button.Visible = true;
        }
        else
        {
            m_button.Visible = false;
        }
    }

    private void clicked(Object sender, EventArgs e)
    {
        Module1.placeCharacter();
    }
}


namespace cliext
{
    /// <summary>
    /// Holds a reference to an IEnumerable; the copy constructor and op_Assign share that same
    /// container rather than copying it. begin returns an iterator already on the first item, and
    /// end returns one with a null enumerator.
    /// </summary>
    internal class EnumerableWrapper : IDisposable
    {
        internal IEnumerable _Mycont;
        public EnumerableWrapper(IEnumerable _Right)
        {
            _Mycont = _Right;
        }

        public EnumerableWrapper(EnumerableWrapper _Right)
        {
            _Mycont = _Right._Mycont;
        }
        public EnumerableWrapper()
        {
            _Mycont = null;
        }

        public EnumerableWrapper op_Assign(EnumerableWrapper _Right)
        {
            _Mycont = _Right._Mycont;
            return this;
        }

        public IEnumerable op_Implicit()
        {
            return _Mycont;
        }
        public IEnumerable        GetContainer(  )
        	{	// return contained object reference
        	return (_Mycont);}

		       
        public void        begin( ref EnumerableIterator /* IEnumerable::iterator */ _Val)
        	{	// get enumerable iterator for beginning of sequence
        	// EnumerableIterator's constructor advances once. For an empty sequence the enumerator
        	// becomes null, which is the same state end produces. _Mycont must be non-null here.
        	_Val = new EnumerableIterator(_Mycont, _Mycont.GetEnumerator());}
		       
        public void        end( ref EnumerableIterator /* IEnumerable::iterator */ _Val)
        	{	// get enumerable iterator for end of sequence
        	_Val = new EnumerableIterator(_Mycont);}

		       
        /// <summary>
        /// Exchanges only the container references; the reference check makes swapping a wrapper
        /// with itself a no-op.
        /// </summary>
        public void        swap( EnumerableWrapper _Right)
        	{	// swap sequences
        	if (this != _Right)
        		{	// swap nodes
        		IEnumerable _Mycontchg = _Mycont;
        		_Mycont = _Right._Mycont;
        		_Right._Mycont = _Mycontchg;}}

		/// <summary>
		/// The wrapper owns nothing, so disposing does no work. Dispose() still suppresses
		/// finalization, following the usual IDisposable pattern.
		/// </summary>
		protected virtual
        void Dispose(bool disposing)
        {
        }
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }

    /// <summary>
    /// A null _Myenum marks the end position. The two-argument constructor calls MoveNext once so
    /// Current is readable at once; for a one-item list {7}, begin's Current is 7.
    /// </summary>
    internal class EnumerableIterator
    {
        internal IEnumerable _Mycont;
        internal IEnumerator _Myenum;

        public EnumerableIterator(IEnumerable _Cont, IEnumerator _Enum)
        {
            _Mycont = _Cont;
            _Myenum = _Enum;
            if (!_Myenum.MoveNext())
            {
                _Myenum = null;
            }
        }
        public EnumerableIterator(IEnumerable _Cont)
        {
            _Mycont = _Cont;
            _Myenum = null;
        }
    }

    /// <summary>
    /// Same shape as EnumerableWrapper but over ICollection, adding size() from Count.
    /// </summary>
    internal class CollectionWrapper : IDisposable
    {
        internal ICollection _Mycont;
        public CollectionWrapper(ICollection _Right)
        {
            _Mycont = _Right;
        }

        public CollectionWrapper(CollectionWrapper _Right)
        {
            _Mycont = _Right._Mycont;
        }
        public CollectionWrapper()
        {
            _Mycont = null;
        }

        public CollectionWrapper op_Assign(CollectionWrapper _Right)
        {
            _Mycont = _Right._Mycont;
            return this;
        }

        public ICollection op_Implicit()
        {
            return _Mycont;
        }
        public ICollection        GetContainer(  )
        	{	// return contained object reference
        	return (_Mycont);}
		       
        /// <summary>
        /// Primed like EnumerableWrapper.begin: an empty collection yields a null enumerator,
        /// matching end.
        /// </summary>
        public void        begin( ref CollectionIterator /* ICollection::iterator */ _Val)
        	{	// get ICollection iterator for beginning of sequence
        	_Val = new CollectionIterator(_Mycont,
        		_Mycont.GetEnumerator());}
        public int size()
        	{	// determine length of sequence
        	return (_Mycont.Count);}
		       
        public void        end( ref CollectionIterator /* ICollection::iterator */ _Val)
        	{	// get ICollection iterator for end of sequence
        	_Val = new CollectionIterator(_Mycont);}

        
        public void        swap( CollectionWrapper _Right)
        	{	// swap sequences
        	if (this != _Right)
        		{	// swap nodes
        		ICollection _Mycontchg = _Mycont;
        		_Mycont = _Right._Mycont;
        		_Right._Mycont = _Mycontchg;}}

		protected virtual
        void Dispose(bool disposing)
        {
        }
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }

    /// <summary>
    /// Null _Myenum means end; the two-argument constructor advances to the first item or to null
    /// when empty.
    /// </summary>
    internal class CollectionIterator
    {
        internal ICollection _Mycont;
        internal IEnumerator _Myenum;

        public CollectionIterator(ICollection _Cont, IEnumerator _Enum)
        {
            _Mycont = _Cont;
            _Myenum = _Enum;
            if (!_Myenum.MoveNext())
            {
                _Myenum = null;
            }
        }
        public CollectionIterator(ICollection _Cont)
        {
            _Mycont = _Cont;
            _Myenum = null;
        }
    }

    /// <summary>
    /// Same shape over IDictionary. Its non-generic enumerator yields DictionaryEntry items, so
    /// iterators see key/value pairs, not bare values.
    /// </summary>
    internal class DictionaryWrapper : IDisposable
    {
        internal IDictionary _Mycont;
        public DictionaryWrapper(IDictionary _Right)
        {
            _Mycont = _Right;
        }

        public DictionaryWrapper(DictionaryWrapper _Right)
        {
            _Mycont = _Right._Mycont;
        }
        public DictionaryWrapper()
        {
            _Mycont = null;
        }

        public DictionaryWrapper op_Assign(DictionaryWrapper _Right)
        {
            _Mycont = _Right._Mycont;
            return this;
        }

        public IDictionary op_Implicit()
        {
            return _Mycont;
        }
        public IDictionary        GetContainer(  )
        	{	// return contained object reference
        	return (_Mycont);}

		       
        public void        begin( ref DictionaryIterator /* IDictionary::iterator */ _Val)
        	{	// get IDictionary iterator for beginning of sequence
        	_Val = new DictionaryIterator(_Mycont,
        		_Mycont.GetEnumerator());}
        public int size()
        	{	// determine length of sequence
        	return (_Mycont.Count);}
		       
        public void        end( ref DictionaryIterator /* IDictionary::iterator */ _Val)
        	{	// get IDictionary iterator for end of sequence
        	_Val = new DictionaryIterator(_Mycont);}

        
        public void        swap( DictionaryWrapper _Right)
        	{	// swap sequences
        	if (this != _Right)
        		{	// swap nodes
        		IDictionary _Mycontchg = _Mycont;
        		_Mycont = _Right._Mycont;
        		_Right._Mycont = _Mycontchg;}}

		protected virtual
        void Dispose(bool disposing)
        {
        }
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }

    /// <summary>
    /// Null _Myenum marks the end; otherwise the enumerator has been advanced onto the first
    /// DictionaryEntry.
    /// </summary>
    internal class DictionaryIterator
    {
        internal IDictionary _Mycont;
        internal IEnumerator _Myenum;

        public DictionaryIterator(IDictionary _Cont, IEnumerator _Enum)
        {
            _Mycont = _Cont;
            _Myenum = _Enum;
            if (!_Myenum.MoveNext())
            {
                _Myenum = null;
            }
        }
        public DictionaryIterator(IDictionary _Cont)
        {
            _Mycont = _Cont;
            _Myenum = null;
        }
    }



    /// <summary>
    /// Index-based wrapper. Its ListIterator objects hold the wrapper, not the list, and an offset
    /// in 0..Count inclusive, where Count is the end position.
    /// </summary>
    internal class ListWrapper : IDisposable
    {
        internal IList _Mycont;
        public ListWrapper(IList _Right)
        {
            _Mycont = _Right;
        }

        public ListWrapper(ListWrapper _Right)
        {
            _Mycont = _Right._Mycont;
        }
        public ListWrapper()
        {
            _Mycont = null;
        }



        public ListWrapper op_Assign(ListWrapper _Right)
        {
            _Mycont = _Right._Mycont;
            return this;
        }

        /// <summary>
        /// For a list of 3 items, 0 through 3 are valid (3 being end), and -1 and 4 are not.
        /// </summary>
        public bool        valid_bias( int _Bias)
        	{	// indicate whether bias is valid
        	return (0 <= _Bias && _Bias <= _Mycont.Count);}

        
        /// <summary>
        /// Builds the iterator without checking _Bias; bounds are enforced only when the iterator
        /// later moves. make_iterator behaves the same way.
        /// </summary>
        public void        at(  ref ListIterator _Val,  int _Bias)
        	{	// get iterator for _Bias
        	_Val = new ListIterator(this, _Bias);}

		       
        /// <summary>
        /// Goes straight to the IList indexer, so out-of-range positions fail however that list
        /// reports them. at_set and the indexer below do the same.
        /// </summary>
        public object        at_val( int _Pos)
        	{	// get value at _Pos
        	return (_Mycont[_Pos]);}
		       
        public void        at_set( int _Pos, object _Val)
        	{	// set value at _Pos
        	_Mycont[_Pos] = _Val; }
        public object this[int _Pos]
        	{	// get value at _Pos
            get { return _Mycont[_Pos]; }
            set { _Mycont[_Pos] = value; }
        	}
        public IList op_Implicit()
        {
            return _Mycont;
        }
        public IList        GetContainer(  )
        	{	// return contained object reference
        	return (_Mycont);}


		       
        public void        make_iterator(  ref ListIterator _Val,  int _Bias)
        	{	// get concrete iterator for _Bias
        	_Val = new ListIterator(this, _Bias);}
		       
        public void        begin( ref ListIterator /* IList::iterator */ _Val)
        	{	// get list iterator for beginning of sequence
        	_Val = new ListIterator(this, 0);}
		       
        /// <summary>
        /// Offset Count is one past the last item; for an empty list, begin and end are both offset
        /// 0.
        /// </summary>
        public void        end( ref ListIterator /* IList::iterator */ _Val)
        	{	// get list iterator for end of sequence
        	int _Bias = _Mycont.Count;
        	_Val = new ListIterator(this, _Bias);}

		       
        public int        size(  )
        	{	// determine length of sequence
        	return (_Mycont.Count);}

     
		       
        /// <summary>
        /// Because ListIterators reference this wrapper rather than the IList, iterators made
        /// before a swap follow the swapped-in list afterward.
        /// </summary>
        public void        swap( ListWrapper _Right)
        	{	// swap sequences
        	if (this != _Right)
        		{	// swap nodes
        		IList _Mycontchg = _Mycont;
        		_Mycont = _Right._Mycont;
        		_Right._Mycont = _Mycontchg;}}

		protected virtual
        void Dispose(bool disposing)
        {
        }
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }


    /// <summary>
    /// Marker classes with no data; only their type distinguishes them.
    /// </summary>
    internal class ListIteratorTag
    {
        public ListIteratorTag() { }
    }


    /// <summary>
    /// Random-access iterator over a ListWrapper by integer offset. The explicit interface members
    /// forward to the public methods below. Clone copies the wrapper reference and offset but not
    /// _Myval.
    /// </summary>
    internal class ListIterator : IRandomAccessIterator<object>
    {
        public virtual Object Clone()
        {
            return new ListIterator(this._Mycont, this._Myoffset);
        }

        int IBaseIterator<Object>.get_bias()
        { return (get_bias()); }

        Object IBaseIterator<Object>.get_node()
        { return (get_node()); }

        bool IBaseIterator<Object>.valid()
        { return (valid()); }

        Object IBaseIterator<Object>.container()
        { return (container()); }

        void IBaseIterator<Object>.next()
        { next(); }


        bool IInputIterator<Object>.equal_to(IInputIterator<Object> _Right)
        { return (equal_to(_Right)); }

        ref Object IInputIterator<Object>.get_cref()
        { return ref (get_cref()); }

        ref Object IOutputIterator<Object>.get_ref()
        { return ref (get_ref()); }

        void IBidirectionalIterator<Object>.prev()
        { prev(); }

        int IRandomAccessIterator<Object>.move(int _Offset)
        { return (move(_Offset)); }

        int IRandomAccessIterator<Object>.distance(IRandomAccessIterator<Object> _Right)
        { return (distance(_Right)); }

        bool IRandomAccessIterator<Object>.less_than(IRandomAccessIterator<Object> _Right)
        { return (less_than(_Right)); }

        /// <summary>
        /// _Mycont is the shared wrapper; _Myoffset is a position in 0..size(), where size() means
        /// end.
        /// </summary>
        internal ListWrapper _Mycont;
        internal int _Myoffset;

        /// <summary>
        /// get_cref and get_ref copy the current element into this field and return a reference to
        /// it. A write through that reference therefore changes _Myval, while the list is changed
        /// through the indexer.
        /// </summary>
        internal Object _Myval = null;
        public ListIterator(ListWrapper _Cont, int _Offset)
        {
            _Mycont = _Cont;
            _Myoffset = _Offset;
        }
        public int        get_bias(  )
        	{	// return offset
        	return (_Myoffset); }
        /// <summary>
        /// Always null. equal_to requires the other side's node to be null, so comparisons rest
        /// only on container identity and offset.
        /// </summary>
        public object        get_node(  )
        	{	// get current object reference
        	return null; }
        /// <summary>
        /// For size 3, offsets 0 through 3 are valid; a null wrapper is never valid.
        /// </summary>
        public bool        valid(  )
	        {	// test if iterator valid
	        ListWrapper _Myptr = _Mycont;
        	return (_Myptr != null
        		&& (0 <= _Myoffset
        		&& _Myoffset <= _Myptr.size()));} 
        public object        container(  )
        	{	// return containing container object reference
        	return (_Mycont); }

        
        /// <summary>
        /// The new offset is checked before it changes. With size 2, next moves 0 to 1 to 2, then
        /// throws InvalidOperationException and leaves the offset at 2.
        /// </summary>
        public void        next(  )
        	{	// increment by one
        	if (!(0 <= _Myoffset + 1
        		&& _Myoffset + 1 <= _Mycont.size()))
        		throw new System.InvalidOperationException();
        	 ++_Myoffset; }
        /// <summary>
        /// Containers are compared by reference. Iterators from two different ListWrapper objects
        /// throw ArgumentException even when both wrap the same IList.
        /// </summary>
        public bool        equal_to( IInputIterator<Object> _Right)
        	{	// test for iterator equality
        	if (_Mycont != null
        		&& _Mycont == _Right.container())
	        	return (_Myoffset == _Right.get_bias()
        			&& _Right.get_node() == null);
        	else
        		throw new ArgumentException();}
		       
        public ref object        get_cref(  )
        	{	// return const reference
        	_Myval = _Mycont[_Myoffset];
        	return ref _Myval;}
		       
        public ref object        get_ref(  )
           	{	// return reference
        	_Myval = _Mycont[_Myoffset];
        	return ref _Myval;}
        /// <summary>
        /// The lower bound is 0, so prev at offset 0 throws InvalidOperationException and leaves
        /// the offset unchanged.
        /// </summary>
        public void        prev(  )
        	{	// decrement by one
        	if (!(0 <= _Myoffset - 1
        		&& _Myoffset - 1 <= _Mycont.size()))
        		throw new System.InvalidOperationException();
        	 --_Myoffset; }
        
        /// <summary>
        /// With size 5 and offset 2, move(3) reaches 5 (end) and returns 5, and move(-2) reaches 0.
        /// move(4) would give 6, so it throws and the offset stays 2.
        /// </summary>
        public int        move( int _Offset)
        	{	// increment by integer
        	int _Newoff = _Myoffset + _Offset;

        	if (!(0 <= _Newoff
        		&& _Newoff <= _Mycont.size()))
        		throw new System.InvalidOperationException();
        	 _Myoffset = _Newoff;
        	return (_Newoff); }
		       /// <summary>
		       /// Returns this offset minus the other's, so offsets 4 and 1 give 3. Iterators over
		       /// different wrappers throw ArgumentException.
		       /// </summary>
		       public int        distance( IRandomAccessIterator<Object> _Right)
        	{	// return difference of iterators
        	if (_Mycont != null
        		&& _Mycont == _Right.container())
	        	return (_Myoffset - _Right.get_bias());
        	else
        		throw new ArgumentException();}
        
        /// <summary>
        /// Compares offsets under the same same-wrapper rule as distance.
        /// </summary>
        public bool        less_than( IRandomAccessIterator<Object> _Right)
        	{	// test if this < _Right
        	if (_Mycont != null
        		&& _Mycont == _Right.container())
	        	return (_Myoffset < _Right.get_bias() ? true : false);
        	else
        		throw new ArgumentException();}
		       /// <summary>
		       /// _Pos is an absolute list index, not relative to the offset: an iterator at offset
		       /// 2 still reads the first item with [0].
		       /// </summary>
		       public Object this[int _Pos]
        	{	// get value at _Pos
            get { return _Mycont[_Pos]; }
            set { _Mycont[_Pos] = value; }
        	}
        
    }


    internal class _ISort
    {
        public const int _Max = 32;
    }

    internal class input_iterator_tag
    {
        public input_iterator_tag(input_iterator_tag _Right) { }
        public input_iterator_tag() { }
    }

    internal class output_iterator_tag
    {
        public output_iterator_tag(output_iterator_tag _Right) { }
        public output_iterator_tag() { }
    }

    internal class _Int_iterator_tag
    {
        public _Int_iterator_tag(_Int_iterator_tag _Right) { }
        public _Int_iterator_tag() { }
    }

    internal class ForwardIteratorTag
    {
        public ForwardIteratorTag() { }
    }

    internal class BidirectionalIteratorTag
    {
        public BidirectionalIteratorTag() { }
    }

    internal class RandomAccessIteratorTag
    {
        public RandomAccessIteratorTag() { }
    }

    internal class ReverseIteratorTag
    {
        public ReverseIteratorTag() { }
    }

    internal class ContainerTag
    {
        public ContainerTag() { }
    }

}





public abstract partial class MainWindowElementBase
{
    /// <summary>
    /// Checked state is the element's selection; GetSelected and SetSelected read and write it
    /// directly. m_logo stays null when no image file exists, which Place checks.
    /// </summary>
    protected System.Windows.Forms.CheckBox m_checkBox;
    protected System.Windows.Forms.PictureBox m_logo;
    protected String m_url;

    protected bool m_available;
    /// <summary>
    /// Id compared by SelectThisUnique and SelectThisInCase, and passed to Module1.isAssetSelected.
    /// </summary>
    protected int m_unique;
    protected System.Windows.Forms.TabPage m_parent;
    protected MainWindowGeneralPage m_host;

    /// <summary>
    /// Radio-style: checks this element only on a match and clears it otherwise. Run over a whole
    /// page, this leaves at most one element checked, or none if no id matches.
    /// </summary>
    public void SelectThisUnique(int unique)
    {
        if (m_unique == unique)
        {
            m_checkBox.Checked = true;
        }
        else
        {
            m_checkBox.Checked = false;
        }
    }

    /// <summary>
    /// Only ever checks and never clears, so earlier selections on the page stay checked.
    /// </summary>
    public void SelectThisInCase(int unique)
    {
        if (m_unique == unique)
        {
            m_checkBox.Checked = true;
        }
    }

    public int GetUnique()
    {
        return m_unique;
    }


    public bool GetSelected()
    {
        return m_checkBox.Checked;
    }

    public void SetSelected(bool value)
    {
        m_checkBox.Checked = value;
    }

    /// <summary>
    /// The logo goes directly above the checkbox, its bottom edge at y. With a 150-high logo and y
    /// 165, the logo's top is at 15.
    /// </summary>
    public void Place(int x, int y)
    {
        m_checkBox.Location = new System.Drawing.Point(x, y);

        if (m_logo != null)
        {
            System.Drawing.Size s = m_logo.Size;
            m_logo.Location = new System.Drawing.Point(x, y - s.Height);
        }
    }

    public void Focus()
    {
        m_checkBox.Focus();
    }




    public bool isAvailable()
    {
        return m_available;
    }


}

public partial class MainWindowGeneralElement : MainWindowElementBase
{
    /// <summary>
    /// Stores the element's identity and host, builds its checkbox and, when imageFile exists, a
    /// 150 x 150 picture. The picture is dimmed with an overlay when the element is unavailable.
    /// </summary>
    unsafe public void Create(TabPage parent, int unique, int x, int y, String imageFile, String name, MainWindowGeneralPage host, bool available, String url)
    {
        m_unique = unique;
        m_parent = parent;
        m_host = host;
        m_available = available;
        m_url = url;

        m_checkBox = new System.Windows.Forms.CheckBox();
        m_checkBox.Width = 150;
        m_checkBox.Height = 50;
        m_checkBox.TextAlign = System.Drawing.ContentAlignment.TopLeft;
        m_checkBox.CheckAlign = System.Drawing.ContentAlignment.TopLeft;
        m_checkBox.Text = name;
        // A provisional location; the page's SetWidth later calls Place, which overrides it.
        m_checkBox.Location = new System.Drawing.Point(x, y + 10);
        m_checkBox.Click += new System.EventHandler(AfterSelect);

        // An unavailable element still gets a checkbox object, but it is never added to the page,
        // so it cannot be shown or clicked. Its picture is still added below.
        if (m_available == true)
        {
            parent.Controls.Add(m_checkBox);
        }



        // The picture is optional; without the file, m_logo stays null and only the checkbox
        // remains.
        if (System.IO.File.Exists(imageFile))
        {
            m_logo = new PictureBox();
            m_logo.Width = 150;
            m_logo.Height = 150;

            System.IO.FileStream stream = new System.IO.FileStream(imageFile, FileMode.Open, FileAccess.Read);
            System.Drawing.Image image = Image.FromStream(stream);


           // For unavailable elements, the overlay file from the plugin folder is drawn at the
           // top-left of the loaded image in place, before the clone is taken.
           if (m_available == false)
            {
                Graphics   g = Graphics.FromImage(image);

                String overlayimg = new string(Module1.getPluginFolder());
                overlayimg = overlayimg + "\\overlay100x300.png";

                if (System.IO.File.Exists(overlayimg))
                {
                    Image im = Image.FromStream(new System.IO.FileStream(overlayimg, FileMode.Open, FileAccess.Read));
                    g.DrawImage(im, new Point(0, 0));
                    
                }
            }

            // An image made by Image.FromStream needs its stream open for its whole life. Cloning
            // first gives the PictureBox an image that stays usable after the stream closes.
            m_logo.Image = (Image)image.Clone();
            stream.Close();

            // Provisional again; Place moves the logo to sit directly above the checkbox.
            m_logo.Location = new System.Drawing.Point(x, y - 200);
            m_logo.MouseClick += new System.Windows.Forms.MouseEventHandler(AfterSelectImage);


            parent.Controls.Add(m_logo);
        }
    }
}

/// <summary>
/// Base for the tab pages. It owns the element list and grid layout, while subclasses decide what
/// SelectedElement and UnselectElement do.
/// </summary>
public abstract class MainWindowGeneralPage
{
    protected readonly List<MainWindowElementBase> m_elements = new List<MainWindowElementBase>();
    protected int m_index;
    /// <summary>
    /// Number of columns minus one, computed by SetWidth.
    /// </summary>
    protected int m_step;
    /// <summary>
    /// The id that the skin and cloth-material tabs restore in UnselectElement.
    /// </summary>
    protected int m_lastSelected;
    protected int m_w;
    protected int m_h;

    protected System.Windows.Forms.TabPage m_page;

    abstract public void SelectedElement(int unique);
    abstract public void UnselectElement(int unique);

    /// <summary>
    /// m_page is built before SetWidth because SetWidth sets its scroll position. At this point
    /// there are no elements, so only m_step is computed, and elements get placed on a later
    /// SetWidth call.
    /// </summary>
    public void Create(System.Windows.Forms.TabControl parent, int formWidth, String name)
    {
        m_page = new System.Windows.Forms.TabPage();
        m_page.Text = name;
        m_page.AutoScroll = true;
        m_page.BackColor = Color.FromArgb(68, 68, 68);
        m_page.BorderStyle = BorderStyle.FixedSingle;


        SetWidth(formWidth);

        // Moves focus onto the page when the pointer crosses it; see MouseMove.
        m_page.MouseMove += new System.Windows.Forms.MouseEventHandler(this.MouseMove);

        parent.Controls.Add(m_page);
    }

    public void Focus()
    {
    }

    /// <summary>
    /// Returns the first child, or the page itself when it is empty, so there is always a focus
    /// target.
    /// </summary>
    public System.Windows.Forms.Control GetFirstControl()
    {
        System.Windows.Forms.Control result;

        if (m_page.Controls.Count > 0)
        {
            result = m_page.Controls[0];
        }
        else
        {
            result = m_page;
        }

        return result;
    }

    /// <summary>
    /// With m_w 150 and width 1000: (1000 - 250) / 165 = 4, minus 1 gives m_step 3, so 4 columns at
    /// x 15, 180, 345 and 510. Width must be at least 250 + m_w + 15 so m_step + 1 stays positive;
    /// otherwise the modulo below divides by zero once elements exist.
    /// </summary>
    public void SetWidth(int width)
    {
        m_step = (width - 250) / (m_w + 15) - 1;

        // Resetting the scroll to the origin keeps the locations set below from being shifted by
        // an earlier scroll.
        m_page.AutoScrollPosition = new System.Drawing.Point(0, 0);

        int y = 0;
        for (int i = 0; i < m_elements.Count; i++)
        {
            // a is the column. The row counter y advances after the last column (a == m_step), so
            // elements fill left to right, then down.
            int a = i % (m_step + 1);
            int x = (m_w + 15) * a + 15;
            m_elements[i].Place(x, GetY(y));
            

            if (a == m_step)
            {
                y = y + 1;
            }
        }
    }

    /// <summary>
    /// Cell size used by SetWidth, GetX and GetY; call it before SetWidth so the columns match the
    /// element sizes.
    /// </summary>
    public void SetSize(int w, int h)
    {
        m_w = w;
        m_h = h;

    }

    /// <summary>
    /// Same x formula as SetWidth: column 0 at 15, and each further column 15 past the cell width.
    /// </summary>
    public int GetX(int x)
    {
        return (m_w + 15) * x + 15;
    }

    /// <summary>
    /// With m_h 150, row 0 is at 165, row 1 at 380 and row 2 at 595, 215 apart. That is the cell, a
    /// 15 gap and the 50-high checkbox. Row 0 starts a cell and gap down, leaving room for the logo
    /// Place puts above it.
    /// </summary>
    public int GetY(int y)
    {
        int result = (m_h + 15) * y + m_h + 15;
        if (y != 0)
        {
            result = result + y * 50;
        }

        return result;
    }

    /// <summary>
    /// After this, at most the element with the given id is checked.
    /// </summary>
    public void SelectOnlyUnique(int unique)
    {
        for (int i = 0; i < m_elements.Count; i++)
        {
            m_elements[i].SelectThisUnique(unique);
        }
    }

    /// <summary>
    /// Checks the matching element without clearing others, for categories that allow several
    /// choices.
    /// </summary>
    public void SelectElement(int unique)
    {
        for (int i = 0; i < m_elements.Count; i++)
        {
            m_elements[i].SelectThisInCase(unique);
        }
    }

    //Find the right object for the character and update the selection
    public void UpdateSelection()
    {
        // Module1.isAssetSelected decides each checkbox. Both true and false are written, so
        // checks left over from clicks are overwritten.
        for (int j = 0; j < m_elements.Count; j++)
        {
            MainWindowElementBase element = m_elements[j];

            if (Module1.isAssetSelected(element.GetUnique()) == true)
            {
                element.SetSelected(true);
            }
            else
            {
                element.SetSelected(false);
            }
        }
    }

    /// <summary>
    /// Only direct children of the page count as focus on the page. Focus anywhere else, or no
    /// focus, is moved to the page's first control.
    /// </summary>
    void MouseMove(Object sender, System.Windows.Forms.MouseEventArgs e)
    {
        System.Windows.Forms.Form form = m_page.FindForm();
        if (form != null)
        {
            if (form.ActiveControl == null || form.ActiveControl.Parent != m_page)
            {
                form.ActiveControl = GetFirstControl();
            }
        }
    }

    // Make a general element.
    public void MakeGeneralElement(String preview, String name, int unique, bool available, String url)
    {
        // Created at 0,0; its real grid position comes from the next SetWidth call.
        MainWindowGeneralElement cb = new MainWindowGeneralElement();
        cb.Create(m_page, unique, 0, 0, preview, name, this, available, url);
        m_elements.Add(cb);
    }
}

public partial class MainWindowPosesElement : MainWindowElementBase
{
    /// <summary>
    /// Like MainWindowGeneralElement.Create but with a 100 x 300 picture placed 340 above y. The
    /// checkbox starts hidden until ShowElement.
    /// </summary>
    unsafe public void Create(TabPage parent, int unique, int x, int y, String imageFile, String name, MainWindowGeneralPage host, bool available, String url)
    {
        m_unique = unique;
        m_parent = parent;
        m_host = host;
        m_url = url;
        m_available = available;

        m_checkBox = new System.Windows.Forms.CheckBox();
        m_checkBox.Width = 100;
        m_checkBox.Height = 50;
        m_checkBox.TextAlign = System.Drawing.ContentAlignment.TopLeft;
        m_checkBox.CheckAlign = System.Drawing.ContentAlignment.TopLeft;
        m_checkBox.Text = name;
        m_checkBox.Location = new System.Drawing.Point(0, 0);

        // Hidden until ShowElement. For an unavailable element the checkbox is never added to the
        // page, so showing it has no visible effect.
        m_checkBox.Visible = false;
        m_checkBox.Click += new System.EventHandler(AfterSelect);

        if (m_available == true)
        {
            parent.Controls.Add(m_checkBox);
        }



        if (System.IO.File.Exists(imageFile))
        {
            m_logo = new PictureBox();
            m_logo.Width = 100;
            m_logo.Height = 300;

            System.IO.FileStream stream = new System.IO.FileStream(imageFile, FileMode.Open, FileAccess.Read);
            System.Drawing.Image image = Image.FromStream(stream);

            // Same overlay step as the general element: the plugin folder's overlay is drawn onto
            // the loaded image before cloning.
            if (m_available == false)
            {
                Graphics g = Graphics.FromImage(image);

                String overlayimg = new string(Module1.getPluginFolder());
                overlayimg = overlayimg + "\\overlay100x300.png";
                
                if (System.IO.File.Exists(overlayimg))
                {
                    Image im = Image.FromStream(new System.IO.FileStream(overlayimg, FileMode.Open, FileAccess.Read));
                    g.DrawImage(im, new Point(0, 0));

                }
            }

            // Cloned before closing the stream, since an image from Image.FromStream depends on
            // its open stream.
            m_logo.Image = (Image)image.Clone();
            stream.Close();

            m_logo.Location = new System.Drawing.Point(x, y - 340);
            m_logo.MouseClick += new System.Windows.Forms.MouseEventHandler(AfterSelectImage);


            parent.Controls.Add(m_logo);
        }
    }

    public void ShowElement()
    {
        m_checkBox.Visible = true;
    }

}


public partial class MainWindowPosesTab : MainWindowGeneralPage
{
    /// <summary>
    /// Leaves only the given id checked, clearing all other poses.
    /// </summary>
    override public void UnselectElement(int unique)
    {
        SelectOnlyUnique(unique);
    }
}

public partial class MainWindowSkinTab : MainWindowGeneralPage
{
    /// <summary>
    /// Ignores the argument and restores m_lastSelected as the only checked skin.
    /// </summary>
    override public void UnselectElement(int unique)
    {
        SelectOnlyUnique(m_lastSelected);
    }
}

public partial class MainWindowClothMaterialsTab : MainWindowGeneralPage
{
    /// <summary>
    /// Ignores the argument and restores m_lastSelected as the only checked material.
    /// </summary>
    override public void UnselectElement(int unique)
    {
        SelectOnlyUnique(m_lastSelected);
    }
}


public partial class MainWindowGenericTab : MainWindowGeneralPage
{
    /// <summary>
    /// Category flags set by SetCategoryInfo; m_required drives the automatic first selection in
    /// MakeElement.
    /// </summary>
    bool m_required;
    bool m_multiple;
    /// <summary>
    /// Counts MakeElement calls only; elements added through MakeGeneralElement do not change it.
    /// </summary>
    int m_elementCount;

    public void SetCategoryInfo(bool multiple, bool required)
    {
        m_required = required;
        m_multiple = multiple;
    }

    /// <summary>
    /// In a required category, only the first element made is selected, in Module1 and on its
    /// checkbox. With elements A, B and C, only A starts selected. SetCategoryInfo must run before
    /// the first MakeElement, because the check happens only while the count is 0.
    /// </summary>
    public void MakeElement(String preview, String name, int unique, bool available, String url)
    {
        MainWindowGeneralElement cb = new MainWindowGeneralElement();
        cb.Create(m_page, unique, 0, 0, preview, name, this, available, url);
        m_elements.Add(cb);

        if (m_elementCount == 0)
        {
            if (m_required == true)
            {
                Module1.selectAsset(unique, false);
                cb.SetSelected(true);
            }
        }

        m_elementCount++;
    }
}
