namespace TELLERIO.Common.Definitions.Events
{
    /// <summary>
    /// Base class for event messages and dialog parameters.
    /// </summary>
    public class vdevEvents
    {
        /// <summary>
        /// Object containing Parameters
        /// </summary>
        public object _oInfo;

        /// <summary>
        /// Type of the dialog or event message
        /// </summary>
        public string _Type;

        /// <summary>
        /// Property of the object to be parametrised via this EVENTs dialog
        /// </summary>
        public string _Property;

        /// <summary>
        /// Value of the of the object property (only if variable value in use: bVariableValue)
        /// </summary>
        public string _PropValue;

        /// <summary>
        /// Flag if _PropValue is variable and _PropValue contains the value
        /// </summary>
        public bool _bVariableValue;

        /// <summary>
        /// Separator to use for the string
        /// </summary>
        public string _Separator = "|";

        /// <summary>
        /// Description for the message for TRACE dialog
        /// </summary>
        private string _Description = "n.a.";

        /// <summary>
        /// Constructor to be used with  data assignment to parameter dialog.
        /// </summary>
        /// <param name="oInfo">Description of the dialog parameter</param>
        /// <param name="Property">Property of the object to be parametrised via this EVENTs dialog</param>
        /// <param name="PropValue">Value to be set</param>
        /// <param name="bVariableValue">If true, the value is variable</param>
        public vdevEvents(object oInfo, object Property, object PropValue, bool bVariableValue)
        {
            _oInfo = oInfo;
            // Stores the short type name of oInfo, so a type "NS.Outer+Form1" is kept as "Form1".
            _Type = oInfo == null ? "<null>" : TypeString(_oInfo.GetType());
            // Property goes through its own ToString, so a Type or enum value keeps only its last
            // dotted segment.
            _Property = Property == null ? "<null>" : TypeString(Property);
            _PropValue = PropValue == null ? "<null>" : PropValue.ToString();
            _bVariableValue = bVariableValue;
        }

        /// <summary>
        /// Constructor to be used with a key value pair.
        /// </summary>
        /// <param name="Property">Key of the key value pair</param>
        /// <param name="PropValue">value of the key value pair</param>
        /// <param name="bVariableValue">if true, the value is variable</param>
        protected vdevEvents(object Property, string PropValue, bool bVariableValue)
        {
            // This constructor leaves _Type unset until SetInfo runs; ToString prints an empty
            // first segment until then.
            _Property = Property == null ? "<null>" : TypeString(Property);
            // PropValue is stored as given, so null stays null here rather than becoming "<null>".
            _PropValue = PropValue;
            _bVariableValue = bVariableValue;
        }

        /// <summary>
        /// Base constructor, do not use directly, use the deriving class instead.
        /// </summary>
        /// <param name="bVariableValue">It variable data are expected for _PropValue</param>
        protected vdevEvents(bool bVariableValue)
        {
            _Property = "<null>";
            _PropValue = "";
            _bVariableValue = bVariableValue;
        }

        /// <summary>
        /// Specify value
        /// </summary>
        public string PropValue
        {
            // Goes through the virtual _CSV, so a derived override changes both accessors.
            get => _CSV;
            set => _CSV = value;
        }

        /// <summary>
        /// Compatibility to TeCO Combination classes.
        /// </summary>
        public virtual string _CSV
        {
            get => _PropValue;
            set => _PropValue = value;
        }

        /// <summary>
        /// Used in the TELLERIO DB generated event dialog (trace output).
        /// </summary>
        public string Description
        {
            get => _Description;
            set => _Description = value;
        }

        /// <summary>
        /// Returns a human-readable string
        /// </summary>
        public override string ToString()
        {
            // Example: type Form1, property String and value "abc" give "Form1.String.abc".
            return string.Format("{0}.{1}.{2}", _Type, _Property, _PropValue);
        }

        /// <summary>
        /// Restore the _PropValue from a string
        /// 50% implemented, only for variable log strings (which can't be restored by TYPE) 
        /// </summary>
        public virtual void FromString(string newPropValue)
        {
            // Only variable values whose property short name is exactly "String" are replaced; any
            // other call leaves _PropValue unchanged.
            if (!_bVariableValue) return;
            if (_Property != "String") return;
            _PropValue = newPropValue;
        }

        /// <summary>
        /// Some GUI parameter edit dialogs require the parent object as parameter, here we can do this.
        /// This should be overridden in final event classes.
        /// </summary>
        /// <param name="parentThis"></param>
        public virtual void SetInfo(object parentThis)
        {
            // A null parentThis throws on GetType. For variable values the parent's ToString also
            // replaces _PropValue.
            _oInfo = parentThis;
            _Type = TypeString(parentThis.GetType());
            if (_bVariableValue)
                _PropValue = parentThis.ToString();
        }

        /// <summary>
        /// Compares event element with a parameter event element.
        /// </summary>
        /// <param name="oInfo">Type of raising dialog form.</param>
        /// <param name="Property">Type of parameter element.</param>
        /// <param name="PropValue">Value of parameter element.</param>
        /// <param name="bVariable">Flag if PropValue variable value.</param>
        /// <returns></returns>
        public vdevEvents Compare(object oInfo, object Property, object PropValue, bool bVariable)
        {
            // oInfo passes through its own ToString rather than GetType, so passing a Type yields
            // the short name the first constructor stored.
            string dialogClassName = TypeString(oInfo);
            string propertyClassName = Property == null ? "<null>" : TypeString(Property);
            string propValue = PropValue == null ? "<null>" : PropValue.ToString();

            // Type and property must both match. The value is compared only when bVariable is
            // false. Returns this on a match, otherwise null. All comparisons are ordinal and
            // case-sensitive.
            if (dialogClassName == _Type)
                if (propertyClassName == _Property)
                    if (bVariable)
                        return this;
                    else
                    {
                        if (propValue == _PropValue)
                            return this;
                    }
            return null;
        }

        /// <summary>
        /// Compares event trace element with a parameter trace element (both are string).
        /// </summary>
        /// <param name="oInfo">Type of raising dialog form.</param>
        /// <param name="Property">Type of parameter element.</param>
        /// <param name="PropValue">Value of parameter element.</param>
        /// <param name="bVariable">Flag if PropValue variable value.</param>
        /// <returns></returns>
        public vdevEvents Compare(string oInfo, string Property, string PropValue, bool bVariable)
        {
            // Same matching rules, but the arguments are expected to be short names already.
            if (oInfo == _Type)
                if (Property == _Property)
                    if (bVariable)
                        return this;
                    else
                    {
                        if (PropValue == _PropValue)
                            return this;
                    }
            return null;
        }

        /// <summary>
        /// Generate a class name without namespace from object
        /// </summary>
        /// <param name="oObject">Object</param>
        /// <returns>Name without namespace</returns>
        public static string TypeString(object oObject)
        {
            if (oObject == null) return "<null>";

            // '+' separates nested type names, so "A.B+C" yields "C". A string with neither
            // separator is returned whole.
            string snt = oObject.ToString();
            string[] snttok = snt.Split('.', '+');
            return snttok[snttok.Length - 1];
        }

        /// <summary>
        /// Generate _PropValue from objects, concat objects string and add _Separator after each object.
        /// </summary>
        /// <param name="Fields">Objects.</param>
        /// <returns>_PopValue as From this method.</returns>
        public virtual string SetFields(params object[] Fields)
        {
            // Every field, including the last, is followed by the separator, so ("A", 1) gives
            // "A|1|". An empty list gives "". A null element throws.
            _PropValue = "";

            foreach (object o in Fields)
            {
                _PropValue += o.ToString();
                _PropValue += _Separator;
            }
            return _PropValue;
        }

        /// <summary>
        /// Split _Propvalue and return each splitted token.
        /// </summary>
        /// <param name="strVal">This strings will be splitted.</param>
        /// <returns>Array of strings.</returns>        
        public virtual string[] GetFields(string strVal)
        {
            // Overwrites _PropValue. Each character of _Separator acts as its own delimiter. The
            // trailing separator from SetFields yields a final empty token: "A|1|" gives "A", "1",
            // "".
            _PropValue = strVal;
            char[] sep = _Separator.ToCharArray();
            return _PropValue.Split(sep);
        }
    }
}
