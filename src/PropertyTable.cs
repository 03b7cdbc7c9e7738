/*
 * Wraps JSON values as string-backed properties that read as text, bool, float or int, and groups
 * them by key in a table with an ID. Reading a missing key through the indexer adds an empty
 * property, so a lookup of an unknown key returns an empty property and grows the table.
 */
using System.Collections.Generic;
using SimpleJSON;

public class Property
{
    /// <summary>
    /// _value holds the string form of the JSON value and node holds the node itself; setting
    /// AsString or AsBool changes only the string.
    /// </summary>
    public Property(JSONNode value)
    {
        this._value = value;
        this.node = value;
    }

    private string _value;
    public JSONNode node;

    public string AsString
    {
        get { return _value; }
        set { _value = value; }
    }

	public bool AsBool
	{
		get
		{
			bool result = false;
			if (bool.TryParse(_value, out result))
			{
				return result;
			}
			// Text that is not a boolean counts as true when non-empty: "yes" gives true, "" gives
			// false.
			return !string.IsNullOrEmpty(_value);
		}
		set
		{
			_value = value ? "true" : "false";
		}
	}

	public float AsFloat
	{
		get
		{
			float result = 0.0f;
			// Invariant culture makes "1.5" parse the same under any locale; unparsable text gives
			// 0.
			if (float.TryParse(_value, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out result))
			{
				return result;
			}
			return 0.0f;
		}
	}

	public int AsInt
	{
		get
		{
			int result = 0;
			if (int.TryParse(_value, out result))
			{
				return result;
			}
			return 0;
		}
	}
}

public class PropertyTable
{
    private string _ID;
    private readonly Dictionary<string, Property> _Dict = new Dictionary<string, Property>();

    public PropertyTable(string id)
    {
        this._ID = id;
    }

    public string ID => _ID;

    public void AddProperty(string key, JSONNode value)
    {
        // Dictionary.Add throws if the key is already present.
        _Dict.Add(key, new Property(value));
    }

    public bool Contains(string key)
    {
        return _Dict.ContainsKey(key);
    }

    public Property this[string key]
    {
        get
        {
            if (_Dict.ContainsKey(key) == false)
            {
                // string.Empty converts implicitly to a JSONNode, giving a property whose string
                // is empty.
                AddProperty(key, string.Empty);
            }
            return _Dict[key];
        }
    }
}
