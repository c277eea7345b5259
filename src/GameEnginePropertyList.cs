/*
 * Stores settings as nested dictionaries and reads and writes them as property list XML text. The
 * getters resolve slash paths through GetValueForPath and turn the stored object into the asked
 * type, or fall back to a default. The setters create any missing dicts along the path. SaveToFile
 * builds the text with ToXmlString and appends an HMAC-SHA256 signature comment. LoadFromFile
 * checks that comment before handing the content to LoadFromString, and ReadValue and WriteValue
 * recurse through dict and array elements in each direction.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Xml;
using UnityEngine;

/// <summary>
/// A dictionary in Apple's XML property list format: string, integer, real, true/false, date, data,
/// array (ArrayList) and nested dict (GameEnginePropertyList). Keys may be paths "a/b" into nested
/// dicts. Files saved with a key carry a signature of the content, and load only when it matches.
/// </summary>
public class GameEnginePropertyList
{
	/// <summary>
	/// The signature comment follows the closing plist tag, so everything before its last
	/// occurrence is exactly the text that was signed.
	/// </summary>
	const string signaturePrefix = "<!-- signature:";

	/// <summary>
	/// LoadFromString replaces this whole dictionary only after a successful parse; on failure the
	/// old values stay.
	/// </summary>
	Dictionary<string, object> values = new Dictionary<string, object>();

	/// <summary>
	/// Every segment but the last must name a nested dict: "a/b/c" reads a, then b inside it, then
	/// c. A missing segment or a non-dict one, such as an array, gives null.
	/// </summary>
	public object GetValueForPath(string path)
	{
		if (string.IsNullOrEmpty(path))
		{
			return null;
		}
		GameEnginePropertyList list = this;
		string[] keys = path.Split('/');
		for (int i = 0; i < keys.Length - 1; i++)
		{
			list = list.Get(keys[i]) as GameEnginePropertyList;
			if (list == null)
			{
				return null;
			}
		}
		return list.Get(keys[keys.Length - 1]);
	}

	/// <summary>
	/// A non-dict value at an intermediate segment is overwritten by a new empty dict. A null path
	/// throws from Split.
	/// </summary>
	void SetValueForPath(string path, object value)
	{
		GameEnginePropertyList list = this;
		string[] keys = path.Split('/');
		for (int i = 0; i < keys.Length - 1; i++)
		{
			GameEnginePropertyList child = list.Get(keys[i]) as GameEnginePropertyList;
			if (child == null)
			{
				child = new GameEnginePropertyList();
				list.values[keys[i]] = child;
			}
			list = child;
		}
		list.values[keys[keys.Length - 1]] = value;
	}

	object Get(string key)
	{
		object value;
		return values.TryGetValue(key, out value) ? value : null;
	}

	public string getString(string key, string defaultValue = null)
	{
		object value = GetValueForPath(key);
		// Dicts and arrays have no string form, so they give the default. Numbers, bools and dates
		// convert with the invariant culture, e.g. true gives "True".
		if (value == null || value is GameEnginePropertyList || value is ArrayList)
		{
			return defaultValue;
		}
		return Convert.ToString(value, CultureInfo.InvariantCulture);
	}

	public void setString(string key, string value)
	{
		SetValueForPath(key, value);
	}

	public int getInt(string key, int defaultValue = 0)
	{
		object value = GetValueForPath(key);
		// A string counts only if it parses as a whole integer: "12" gives 12, while "1.5" gives
		// defaultValue.
		if (value is string)
		{
			int parsed;
			return int.TryParse((string)value, NumberStyles.Integer, CultureInfo.InvariantCulture, out parsed) ? parsed : defaultValue;
		}
		if (value is int || value is long || value is double || value is bool)
		{
			// Convert.ToInt32 rounds doubles to even (2.5 gives 2) and throws OverflowException
			// for a long or double outside the int range.
			return Convert.ToInt32(value, CultureInfo.InvariantCulture);
		}
		return defaultValue;
	}

	public void setInt(string key, int value)
	{
		SetValueForPath(key, value);
	}

	public void addInt(string key, int amount)
	{
		// A missing or unreadable value counts as 0, and the result is stored as an int even if a
		// string was there.
		setInt(key, getInt(key, 0) + amount);
	}

	public bool getBool(string key, bool defaultValue = false)
	{
		object value = GetValueForPath(key);
		if (value is bool)
		{
			return (bool)value;
		}
		if (value is int || value is long || value is double)
		{
			return Convert.ToDouble(value, CultureInfo.InvariantCulture) != 0.0;
		}
		// Any other string gives false rather than defaultValue, e.g. " Yes " gives true and "no"
		// gives false.
		if (value is string)
		{
			string s = ((string)value).Trim().ToLowerInvariant();
			return s == "true" || s == "yes" || s == "1";
		}
		return defaultValue;
	}

	public void setBool(string key, bool value)
	{
		SetValueForPath(key, value);
	}

	public DateTime getDate(string key, DateTime defaultValue)
	{
		object value = GetValueForPath(key);
		// Only a stored DateTime counts; a date held as a string is not parsed.
		return value is DateTime ? (DateTime)value : defaultValue;
	}

	public void setDate(string key, DateTime value)
	{
		SetValueForPath(key, value);
	}

	public bool LoadFromString(string text)
	{
		if (string.IsNullOrEmpty(text))
		{
			return false;
		}
		try
		{
			// With DTD processing ignored and no resolver, the DOCTYPE that ToXmlString writes is
			// skipped without any fetch. Bad numbers, dates or base64 throw inside ReadValue and
			// end up in the catch below.
			XmlReaderSettings settings = new XmlReaderSettings();
			settings.DtdProcessing = DtdProcessing.Ignore;
			settings.XmlResolver = null;
			XmlDocument document = new XmlDocument();
			using (XmlReader reader = XmlReader.Create(new StringReader(text), settings))
			{
				document.Load(reader);
			}
			XmlElement root = document.DocumentElement;
			// The root may be a plist element wrapping a dict or a bare dict; FirstElement skips
			// whitespace and comments.
			XmlElement dict = root != null && root.Name == "plist" ? FirstElement(root) : root;
			if (dict == null || dict.Name != "dict")
			{
				return false;
			}
			values = ((GameEnginePropertyList)ReadValue(dict)).values;
			return true;
		}
		catch (Exception e)
		{
			Debug.LogWarning("GameEnginePropertyList: can't read plist, " + e.Message);
			return false;
		}
	}

	public bool LoadFromFile(string path, string key)
	{
		if (string.IsNullOrEmpty(path) || !File.Exists(path))
		{
			return false;
		}
		string text = File.ReadAllText(path, Encoding.UTF8);
		// Without a key the file is parsed as is, and any trailing signature is read as a plain
		// XML comment.
		if (!string.IsNullOrEmpty(key))
		{
			int index = text.LastIndexOf(signaturePrefix, StringComparison.Ordinal);
			if (index < 0)
			{
				return false;
			}
			string content = text.Substring(0, index);
			// Drops the closing "-->" and the spaces, leaving the base64 signature to compare.
			string signature = text.Substring(index + signaturePrefix.Length).Replace("-->", string.Empty).Trim();
			if (signature != Sign(content, key))
			{
				Debug.LogWarning("GameEnginePropertyList: signature of " + path + " doesn't match");
				return false;
			}
			text = content;
		}
		return LoadFromString(text);
	}

	public bool SaveToFile(string path, string key)
	{
		if (string.IsNullOrEmpty(path))
		{
			return false;
		}
		string text = ToXmlString();
		if (!string.IsNullOrEmpty(key))
		{
			// The signature covers the text exactly as written before it, including the final
			// newline, which is what LoadFromFile cuts back out.
			text += signaturePrefix + " " + Sign(text, key) + " -->\n";
		}
		// Creates the parent folder if needed; I/O errors propagate as exceptions.
		Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(path)));
		File.WriteAllText(path, text, new UTF8Encoding(false));
		return true;
	}

	string ToXmlString()
	{
		StringBuilder builder = new StringBuilder();
		XmlWriterSettings settings = new XmlWriterSettings();
		settings.Indent = true;
		settings.IndentChars = "\t";
		settings.Encoding = new UTF8Encoding(false);
		// The writer's declaration is left out and a UTF-8 one is prepended by hand, since a
		// writer over a StringBuilder would declare UTF-16.
		settings.OmitXmlDeclaration = true;
		using (XmlWriter writer = XmlWriter.Create(builder, settings))
		{
			writer.WriteDocType("plist", "-//Apple//DTD PLIST 1.0//EN", "http://www.apple.com/DTDs/PropertyList-1.0.dtd", null);
			writer.WriteStartElement("plist");
			writer.WriteAttributeString("version", "1.0");
			WriteValue(writer, this);
			writer.WriteEndElement();
		}
		return "<?xml version=\"1.0\" encoding=\"UTF-8\"?>\n" + builder.ToString() + "\n";
	}

	/// <summary>
	/// Base64 of an HMAC-SHA256 keyed with the UTF-8 bytes of key.
	/// </summary>
	static string Sign(string content, string key)
	{
		using (HMACSHA256 hmac = new HMACSHA256(Encoding.UTF8.GetBytes(key)))
		{
			return Convert.ToBase64String(hmac.ComputeHash(Encoding.UTF8.GetBytes(content)));
		}
	}

	static XmlElement FirstElement(XmlNode node)
	{
		foreach (XmlNode child in node.ChildNodes)
		{
			if (child is XmlElement)
			{
				return (XmlElement)child;
			}
		}
		return null;
	}

	static object ReadValue(XmlElement element)
	{
		switch (element.Name)
		{
		case "dict":
			GameEnginePropertyList list = new GameEnginePropertyList();
			// Each key pairs with the next non-key element. A key followed by another key is
			// replaced, a value with no key before it is dropped, and a repeated key keeps its
			// last value.
			string key = null;
			foreach (XmlNode node in element.ChildNodes)
			{
				XmlElement child = node as XmlElement;
				if (child == null)
				{
					continue;
				}
				if (child.Name == "key")
				{
					key = child.InnerText;
				}
				else if (key != null)
				{
					list.values[key] = ReadValue(child);
					key = null;
				}
			}
			return list;
		case "array":
			ArrayList array = new ArrayList();
			foreach (XmlNode node in element.ChildNodes)
			{
				if (node is XmlElement)
				{
					array.Add(ReadValue((XmlElement)node));
				}
			}
			return array;
		case "integer":
			long number = long.Parse(element.InnerText.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture);
			// Integers that fit are stored as int so that the int checks in the getters match;
			// e.g. 3000000000 stays a long.
			return number >= int.MinValue && number <= int.MaxValue ? (object)(int)number : number;
		case "real":
			return double.Parse(element.InnerText.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture);
		case "true":
			return true;
		case "false":
			return false;
		case "date":
			// Read as UTC and shown in local time. WriteValue converts back to UTC, so a round
			// trip keeps the same instant to the second, with fractions dropped by the write
			// format.
			return DateTime.Parse(element.InnerText.Trim(), CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal).ToLocalTime();
		case "data":
			return Convert.FromBase64String(element.InnerText.Trim());
		default:
			// Any other element, including "string" and unknown tags, becomes its inner text.
			return element.InnerText;
		}
	}

	static void WriteValue(XmlWriter writer, object value)
	{
		if (value is GameEnginePropertyList)
		{
			writer.WriteStartElement("dict");
			foreach (KeyValuePair<string, object> pair in ((GameEnginePropertyList)value).values)
			{
				// A key set to null is left out, so it disappears after a save and reload.
				if (pair.Value == null)
				{
					continue;
				}
				writer.WriteElementString("key", pair.Key);
				WriteValue(writer, pair.Value);
			}
			writer.WriteEndElement();
		}
		else if (value is IList && !(value is byte[]))
		{
			writer.WriteStartElement("array");
			foreach (object item in (IList)value)
			{
				WriteValue(writer, item);
			}
			writer.WriteEndElement();
		}
		else if (value is bool)
		{
			writer.WriteStartElement((bool)value ? "true" : "false");
			writer.WriteEndElement();
		}
		else if (value is int || value is long)
		{
			writer.WriteElementString("integer", Convert.ToString(value, CultureInfo.InvariantCulture));
		}
		else if (value is float || value is double)
		{
			// A float is widened to double, and "R" writes a form that parses back to the same
			// double.
			writer.WriteElementString("real", Convert.ToDouble(value).ToString("R", CultureInfo.InvariantCulture));
		}
		else if (value is DateTime)
		{
			writer.WriteElementString("date", ((DateTime)value).ToUniversalTime().ToString("yyyy-MM-dd'T'HH:mm:ss'Z'", CultureInfo.InvariantCulture));
		}
		else if (value is byte[])
		{
			writer.WriteElementString("data", Convert.ToBase64String((byte[])value));
		}
		else
		{
			// Everything else, e.g. a string or enum, is written as a string and reads back as
			// one.
			writer.WriteElementString("string", Convert.ToString(value, CultureInfo.InvariantCulture));
		}
	}
}
