/*
 * Loads the Hero_Config text asset as XML on Start. For each child of a root element named heros,
 * it creates a HeroTemplate and fills its public fields by reflection from that element's
 * attributes.
 */
using System.Reflection;
using System.IO;
using System.Xml;
using UnityEngine;

public class XmlLoader : MonoBehaviour
{
	private XmlDocument xmlDoc = new XmlDocument();

	public XmlLoader()
	{
	}

    void Start()
    {
        TextAsset xmlText = (TextAsset)Resources.Load("Hero_Config", typeof(TextAsset)) as TextAsset;
        if (xmlText != null)
        {
            // With no resolver, external resources such as DTDs or entities referenced by the
            // document are not fetched.
            xmlDoc.XmlResolver = null;
            xmlDoc.Load(new MemoryStream(xmlText.bytes));
            // The root must be the document's first child node; an XML declaration or comment
            // placed before it would fail the name check and skip the whole loop.
            XmlNode xn = xmlDoc.FirstChild;
            if (xn.Name == "heros")
            {
                XmlNodeList nodeList = xn.ChildNodes;
                int count = nodeList.Count;
                for (int i = 0; i < count; i++)
                {
                    XmlNode xmlNode_worker = nodeList[i];
                    // Attributes is null for non-element nodes such as text or comments, so those
                    // nodes are skipped.
                    if (xmlNode_worker.Attributes == null)
                        continue;
                    HeroTemplate worker = new HeroTemplate();
                    for (int j = 0; j < xmlNode_worker.Attributes.Count; j++)
                    {
                        XmlAttribute xmlAttr = nodeList[i].Attributes[j];
                        loadAttribute(xmlAttr, worker);
                    }
                }
            }
        }
        else
        {
            Debug.Log("load failure");
        }
    }

	/// <summary>
	/// The attribute name must match a public field name exactly, since GetField is case-sensitive.
	/// int and float values are parsed with Parse, which throws on malformed text; fields of other
	/// types are left unset.
	/// </summary>
	private void loadAttribute(XmlAttribute attr, HeroTemplate tmpl)
	{
		string attrName = attr.Name;
		FieldInfo filedInfo = typeof(HeroTemplate).GetField (attrName);
		if (filedInfo == null) {
			Debug.Log("~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~ failure : " + attrName);
			return;
		} else if (filedInfo.FieldType == typeof(int)) {
			filedInfo.SetValue(tmpl, int.Parse (attr.Value));
		} else if (filedInfo.FieldType == typeof(string)) {
			filedInfo.SetValue(tmpl, attr.Value);
		} else if (filedInfo.FieldType == typeof(float)) {
			filedInfo.SetValue(tmpl, float.Parse (attr.Value));
		}
	}

	void Update()
	{
	
	}

}
