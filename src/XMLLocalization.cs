/*
 * Maps the localization XML for XmlSerializer: a stringresources root holds a strings list of
 * string elements, each with an id attribute.
 */
using System.Xml;
using System.Collections.Generic;
using UnityEngine;
using System.Xml.Serialization;


[XmlRoot("stringresources")]
public class XMLLocalizedStringContainer
{
    [XmlArray("strings")]
    [XmlArrayItem("string")]
    public List<XMLLocalizedStringNode> xmlLocalizedStringNodes = new List<XMLLocalizedStringNode>();
}

public class XMLLocalizedStringNode
{
    [XmlAttribute("id")]
    public string id;

    /// <summary>
    /// Each language is read from a child element of the same name.
    /// </summary>
    public string en;
    public string sk;
    public string es;
    public string pt;
    public string it;
    public string de;
    public string fr;
    public string chn;
    public string chns;
}
