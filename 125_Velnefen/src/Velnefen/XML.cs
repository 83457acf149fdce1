/*
 * Reads and writes single values as XML child elements, with one method per value type. Each Set
 * method takes a save flag, so one list of calls can both write and load the same fields. On save
 * it appends an element named name under xmlNode. On load it first sets the variable to
 * defaultValue and then overwrites it from the element that SelectSingleNode(name) finds.
 * Floating-point values use the invariant culture. Color, PointF and RectangleF are stored as a
 * wrapper element with one child per component. Exceptions are caught and passed to
 * MyMessageBox.ErrorBoxDev rather than thrown to the caller.
 */
using System;
using System.Xml;
using System.Drawing;
using System.Globalization;

namespace Velnefen {
    public class XML {
        /// <summary>
        /// Builds an element with no namespace whose only child is a text node holding text. If
        /// creation throws, the error is reported and the method returns null or a partly built
        /// element, so callers may receive null.
        /// </summary>
        public static XmlElement CreateElement(XmlDocument xmlDoc, string name, string text) {
            if (xmlDoc == null) return null;
            XmlElement element = null;
            try {
                element = xmlDoc.CreateElement(string.Empty, name, string.Empty);  
                XmlText xmlText = xmlDoc.CreateTextNode(text);
                element.AppendChild(xmlText);
            } catch (Exception e) {
                MyMessageBox.ErrorBoxDev(e);
            }
            return element;
        }
        /// <summary>
        /// Creates an element through CreateElement and attaches it under parent; the compound
        /// setters use it to write one component per child. Nothing is written when the document or
        /// the parent is null.
        /// </summary>
        public static void AppendChild(XmlDocument xmlDoc, XmlElement parent, string name, string text) {
            if (xmlDoc == null || parent == null) return;
            try {
                XmlElement element = CreateElement(xmlDoc, name, text);
                parent.AppendChild(element);
            } catch (Exception e) {
                MyMessageBox.ErrorBoxDev(e);
            }
        }
        /// <summary>
        /// On save this writes &lt;name&gt;variable&lt;/name&gt; under xmlNode. On load an absent
        /// element or a null node leaves defaultValue, and otherwise the text of the first matching
        /// child is used. name is evaluated as an XPath expression relative to xmlNode.
        /// </summary>
        public static void SetString(bool save, XmlDocument xmlDoc, XmlNode xmlNode, string name, ref string variable, string defaultValue) {
            try {
                if (save) {
                    if (xmlDoc == null || xmlNode == null) return;
                    XmlElement element = CreateElement(xmlDoc, name, variable);
                    xmlNode.AppendChild(element);
                } else {
                    variable = defaultValue;
                    if (xmlNode != null) {
                        XmlElement element = (XmlElement)xmlNode.SelectSingleNode(name);
                        if (element != null) {
                            variable = element.InnerText;
                        }
                    }
                }
            } catch (Exception e) {
                MyMessageBox.ErrorBoxDev(e);
            }
        }
        public static void SetInt(bool save, XmlDocument xmlDoc, XmlNode xmlNode, string name, ref int variable, int defaultValue) {
            try {
                if (save) {
                    // A null document or node on save returns quietly and writes nothing.
                    if (xmlDoc == null || xmlNode == null) return;
                    // Integers are formatted here, and parsed on load, with the current culture,
                    // unlike the float and double setters.
                    XmlElement element = CreateElement(xmlDoc, name, variable.ToString());
                    xmlNode.AppendChild(element);
                } else {
                    // The default is assigned before parsing, so text that int.Parse rejects, such
                    // as "12.5" or an empty element, throws into the catch and leaves variable at
                    // defaultValue.
                    variable = defaultValue;
                    if (xmlNode != null) {
                        XmlElement element = (XmlElement)xmlNode.SelectSingleNode(name);
                        if (element != null) {
                            variable = int.Parse(element.InnerText);
                        }
                    }
                }
            } catch (Exception e) {
                MyMessageBox.ErrorBoxDev(e);
            }
        }
        public static void SetFloat(bool save, XmlDocument xmlDoc, XmlNode xmlNode, string name, ref float variable, float defaultValue) {
            try {
                if (save) {
                    if (xmlDoc == null || xmlNode == null) return;
                    // The invariant culture keeps the period as the decimal separator, so 1.5 is
                    // written as "1.5" under any culture and float.Parse reads it back in the same
                    // way.
                    XmlElement element = CreateElement(xmlDoc, name, variable.ToString(NumberFormatInfo.InvariantInfo));
                    xmlNode.AppendChild(element);
                } else {
                    variable = defaultValue;
                    if (xmlNode != null) {
                        XmlElement element = (XmlElement)xmlNode.SelectSingleNode(name);
                        if (element != null) {
                            variable = float.Parse(element.InnerText, NumberFormatInfo.InvariantInfo);
                        }
                    }
                }
            } catch (Exception e) {
                MyMessageBox.ErrorBoxDev(e);
            }
        }
        public static void SetDouble(bool save, XmlDocument xmlDoc, XmlNode xmlNode, string name, ref double variable, double defaultValue) {
            try {
                if (save) {
                    if (xmlDoc == null || xmlNode == null) return;
                    // This uses the same invariant format as SetFloat, at double precision.
                    XmlElement element = CreateElement(xmlDoc, name, variable.ToString(NumberFormatInfo.InvariantInfo));
                    xmlNode.AppendChild(element);
                } else {
                    variable = defaultValue;
                    if (xmlNode != null) {
                        XmlElement element = (XmlElement)xmlNode.SelectSingleNode(name);
                        if (element != null) {
                            variable = double.Parse(element.InnerText, NumberFormatInfo.InvariantInfo);
                        }
                    }
                }
            } catch (Exception e) {
                MyMessageBox.ErrorBoxDev(e);
            }
        }
        public static void SetBool(bool save, XmlDocument xmlDoc, XmlNode xmlNode, string name, ref bool variable, bool defaultValue) {
            try {
                if (save) {
                    if (xmlDoc == null || xmlNode == null) return;
                    // bool.ToString writes "True" or "False". bool.Parse on load accepts these in
                    // any letter case, and any other text throws and leaves the default.
                    XmlElement element = CreateElement(xmlDoc, name, variable.ToString());
                    xmlNode.AppendChild(element);
                } else {
                    variable = defaultValue;
                    if (xmlNode != null) {
                        XmlElement element = (XmlElement)xmlNode.SelectSingleNode(name);
                        if (element != null) {
                            variable = bool.Parse(element.InnerText);
                        }
                    }
                }
            } catch (Exception e) {
                MyMessageBox.ErrorBoxDev(e);
            }
        }
        /// <summary>
        /// Stores the colour as a wrapper element with A, R, G and B children, each holding a 0-255
        /// value; opaque red, for example, writes A=255, R=255, G=0 and B=0.
        /// </summary>
        public static void SetColor(bool save, XmlDocument xmlDoc, XmlNode xmlNode, string name, ref Color variable, Color defaultValue) {
            try {
                if (save) {
                    if (xmlDoc == null || xmlNode == null) return;
                    // The wrapper is created directly on the document instead of through
                    // CreateElement because it holds child elements, not text.
                    XmlElement element = xmlDoc.CreateElement(string.Empty, name, string.Empty);
                    AppendChild(xmlDoc, element, "A", variable.A.ToString());
                    AppendChild(xmlDoc, element, "R", variable.R.ToString());
                    AppendChild(xmlDoc, element, "G", variable.G.ToString());
                    AppendChild(xmlDoc, element, "B", variable.B.ToString());
                    xmlNode.AppendChild(element);
                } else {
                    variable = defaultValue;
                    if (xmlNode != null) {
                        // A is read when present; a colour without an A child loads as opaque.
                        XmlElement aE = (XmlElement)xmlNode.SelectSingleNode(name + "/A");
                        // If the R, G or B child is missing, its variable is null, so reading
                        // InnerText throws and the default assigned above stays.
                        XmlElement rE = (XmlElement)xmlNode.SelectSingleNode(name + "/R");
                        XmlElement gE = (XmlElement)xmlNode.SelectSingleNode(name + "/G");
                        XmlElement bE = (XmlElement)xmlNode.SelectSingleNode(name + "/B");
                        // The saved alpha is restored, or 255 when absent. Values outside 0-255
                        // throw and leave the default.
                        variable = Color.FromArgb(
                            aE != null ? int.Parse(aE.InnerText) : 255,
                            int.Parse(rE.InnerText),
                            int.Parse(gE.InnerText),
                            int.Parse(bE.InnerText)
                        );
                    }
                }
            } catch (Exception e) {
                MyMessageBox.ErrorBoxDev(e);
            }
        }
        /// <summary>
        /// Stores the point as a wrapper with X and Y children in invariant format; (1.5, -2), for
        /// example, writes X "1.5" and Y "-2".
        /// </summary>
        public static void SetPointF(bool save, XmlDocument xmlDoc, XmlNode xmlNode, string name, ref PointF variable, PointF defaultValue) {
            try {
                if (save) {
                    if (xmlDoc == null || xmlNode == null) return;
                    XmlElement element = xmlDoc.CreateElement(string.Empty, name, string.Empty);
                    AppendChild(xmlDoc, element, "X", variable.X.ToString(NumberFormatInfo.InvariantInfo));
                    AppendChild(xmlDoc, element, "Y", variable.Y.ToString(NumberFormatInfo.InvariantInfo));
                    xmlNode.AppendChild(element);
                } else {
                    variable = defaultValue;
                    if (xmlNode != null) {
                        XmlElement xE = (XmlElement)xmlNode.SelectSingleNode(name + "/X");
                        XmlElement yE = (XmlElement)xmlNode.SelectSingleNode(name + "/Y");
                        // Both components are parsed before the PointF is built and assigned, so a
                        // missing or unparsable child throws first and the variable keeps its
                        // default.
                        variable = new PointF(
                            float.Parse(xE.InnerText, NumberFormatInfo.InvariantInfo),
                            float.Parse(yE.InnerText, NumberFormatInfo.InvariantInfo)
                        );
                    }
                }
            } catch (Exception e) {
                MyMessageBox.ErrorBoxDev(e);
            }
        }
        /// <summary>
        /// Stores the rectangle as a wrapper with X, Y, Width and Height children, all in invariant
        /// format, using the same pattern as SetPointF.
        /// </summary>
        public static void SetRectangleF(bool save, XmlDocument xmlDoc, XmlNode xmlNode, string name, ref RectangleF variable, RectangleF defaultValue) {
            try {
                if (save) {
                    if (xmlDoc == null || xmlNode == null) return;
                    XmlElement element = xmlDoc.CreateElement(string.Empty, name, string.Empty);
                    AppendChild(xmlDoc, element, "X", variable.X.ToString(NumberFormatInfo.InvariantInfo));
                    AppendChild(xmlDoc, element, "Y", variable.Y.ToString(NumberFormatInfo.InvariantInfo));
                    AppendChild(xmlDoc, element, "Width", variable.Width.ToString(NumberFormatInfo.InvariantInfo));
                    AppendChild(xmlDoc, element, "Height", variable.Height.ToString(NumberFormatInfo.InvariantInfo));
                    xmlNode.AppendChild(element);
                } else {
                    variable = defaultValue;
                    if (xmlNode != null) {
                        XmlElement xE = (XmlElement)xmlNode.SelectSingleNode(name + "/X");
                        XmlElement yE = (XmlElement)xmlNode.SelectSingleNode(name + "/Y");
                        XmlElement wE = (XmlElement)xmlNode.SelectSingleNode(name + "/Width");
                        XmlElement hE = (XmlElement)xmlNode.SelectSingleNode(name + "/Height");
                        // All four children are needed on load. If any is absent or unparsable,
                        // the exception fires before this assignment and the rectangle stays at
                        // defaultValue.
                        variable = new RectangleF(
                            float.Parse(xE.InnerText, NumberFormatInfo.InvariantInfo),
                            float.Parse(yE.InnerText, NumberFormatInfo.InvariantInfo),
                            float.Parse(wE.InnerText, NumberFormatInfo.InvariantInfo),
                            float.Parse(hE.InnerText, NumberFormatInfo.InvariantInfo)
                        );
                    }
                }
            } catch (Exception e) {
                MyMessageBox.ErrorBoxDev(e);
            }
        }
    }     
}
