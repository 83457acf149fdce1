/*
 * Reads state from the host application's main window by reflection and converts a document's
 * resolution to dots per inch. The private helpers form a chain: the open form named "MainForm",
 * then its non-public field appWorkspace, then either activeDocumentWorkspace or the
 * documentWorkspaces list, and finally a public Document or ActiveLayer property or a name method
 * on one document workspace. Each link returns null when a form, field or property is missing. The
 * public methods wrap the chain in try/catch, so a reflection or cast failure reaches callers as
 * null or 0 rather than as an exception.
 */
using System;
using System.Reflection;
using System.Windows.Forms;
using PaintDotNet;

namespace ControlExtensions
{
    public class PaintDotNetEx
    {
        /// <summary>
        /// Joins the names into an assembly-qualified name and calls Type.GetType with throwOnError
        /// false and ignoreCase true, so an unknown name yields null instead of throwing.
        /// </summary>
        private static Type GetTypeFromName(string typeName, string assemblyName)
        {
            var longTypeName = typeName + "," + assemblyName;
            var type = Type.GetType(longTypeName, false, true);
            return type;
        }


        #region Appworkspace APIs

        /// <summary>
        /// First link of the chain: finds the open form registered under "MainForm" and reads its
        /// non-public instance field appWorkspace. A missing form or field gives null, which every
        /// caller treats as "no workspace".
        /// </summary>
        private static object GetAppWorkspace()
        {
            Form mainForm = Application.OpenForms["MainForm"];
            if (mainForm == null)
                return null;
            FieldInfo appWspaceFi = mainForm.GetType().GetField("appWorkspace",
                    BindingFlags.NonPublic | BindingFlags.Instance);
            if (appWspaceFi == null)
                return null;
            return appWspaceFi.GetValue(mainForm);
        }

        /// <summary>
        /// Second link for the single-document path: reads the non-public field
        /// activeDocumentWorkspace from the workspace object, with null when either the workspace
        /// or the field is absent.
        /// </summary>
        private static object GetActivDocumentWorkspace()
        {
            object appWSpace;
            FieldInfo dwFi;
            appWSpace = GetAppWorkspace();
            if (appWSpace == null)
                return null;
            dwFi = appWSpace.GetType().GetField("activeDocumentWorkspace",
                BindingFlags.NonPublic | BindingFlags.Instance);
            if (dwFi == null)
                return null;
            return dwFi.GetValue(appWSpace);
        }

        /// <summary>
        /// Second link for the multi-document path: the field is cast to IList, and its order
        /// decides which document each index in the Multi-Document methods refers to.
        /// </summary>
        private static System.Collections.IList GetDocumentWorkspaces()
        {
            object appWSpace;
            FieldInfo dwFi;
            appWSpace = GetAppWorkspace();
            if (appWSpace == null)
                return null;
            dwFi = appWSpace.GetType().GetField("documentWorkspaces",
                BindingFlags.NonPublic | BindingFlags.Instance);
            if (dwFi == null)
                return null;
            return (System.Collections.IList)dwFi.GetValue(appWSpace);
        }

        /// <summary>
        /// Tries a public method GetFileFriendlyName first and then GetFriendlyName. If neither
        /// exists, Invoke on the null MethodInfo throws, and the public wrappers catch that and
        /// return null.
        /// </summary>
        private static string DocumentWorkspace_DocumentName(object documentWorkspace)
        {
            if (documentWorkspace == null)
                return null;
            MethodInfo method = documentWorkspace.GetType().GetMethod("GetFileFriendlyName");
            if (method == null)
                method = documentWorkspace.GetType().GetMethod("GetFriendlyName");
            return (string)method.Invoke(documentWorkspace, null);
        }

        /// <summary>
        /// Reads the public Document property by name and casts it to the library's Document type;
        /// a missing property gives null.
        /// </summary>
        private static Document DocumentWorkspace_Document(object documentWorkspace)
        {
            if (documentWorkspace == null)
                return null;
            PropertyInfo pi = documentWorkspace.GetType().GetProperty("Document");
            if (pi == null)
                return null;
            return (Document)pi.GetValue(documentWorkspace, null);
        }

        /// <summary>
        /// Same lookup as DocumentWorkspace_Document, but for the ActiveLayer property.
        /// </summary>
        private static Layer DocumentWorkspace_ActiveLAyer(object documentWorkspace)
        {
            if (documentWorkspace == null)
                return null;
            PropertyInfo pi = documentWorkspace.GetType().GetProperty("ActiveLayer");
            if (pi == null)
                return null;
            return (Layer)pi.GetValue(documentWorkspace, null);
        }

        #endregion


        #region Utilities APIs

        public static Document GetActiveDocument()
        {
            // Any exception from the reflection chain or the casts is swallowed here, so callers
            // only need a null check.
            try
            {
                return DocumentWorkspace_Document(GetActivDocumentWorkspace());
            }
            catch
            {
                return null;
            }
        }

        public static string GetActiveDocumentName()
        {
            try
            {
                return DocumentWorkspace_DocumentName(GetActivDocumentWorkspace());
            }
            catch
            {
                return null;
            }
        }

        public static Layer GetActiveLayer()
        {
            try
            {
                return DocumentWorkspace_ActiveLAyer(GetActivDocumentWorkspace());
            }
            catch
            {
                return null;
            }
        }
        #endregion

        #region DPI APIs

        public static double GetDocumentDpi(Document doc)
        {
            // Only the horizontal resolution DpuX is used. Example: 118.11 dots per centimeter
            // gives 118.11 × 2.54 ≈ 300 DPI. A null document, or any unit other than inch or
            // centimeter, gives 0.0, so 0 means "unknown".
            if (doc == null)
                return 0.0;
            switch (doc.DpuUnit)
            {
                case MeasurementUnit.Inch:
                    return doc.DpuX;
                case MeasurementUnit.Centimeter:
                    return doc.DpuX * 2.54; // 1 in = 2.54 cm
                default:
                    return 0.0;
            }
        }

        public static double GetActiveDocumentDpi()
        {
            return GetDocumentDpi(GetActiveDocument());
        }

        public static string GetActiveLayerName()
        {
            // No try/catch is needed here because GetActiveLayer already turns failures into null.
            Layer layer = GetActiveLayer();
            if (layer != null)
                return layer.Name;
            return null;
        }
        #endregion

        #region Multi-Document APIs

        public static int GetOpenDocumentsCount()
        {
            // A missing list and any exception both read as zero open documents.
            try
            {
                System.Collections.IList l = GetDocumentWorkspaces();
                if (l == null)
                    return 0;
                return l.Count;
            }
            catch
            {
                return 0;
            }
        }

        public static Document GetDocumentAt(int index)
        {
            try
            {
                // An index outside the list makes the IList indexer throw, and the catch turns
                // that into null, just as for a missing workspace.
                System.Collections.IList l = GetDocumentWorkspaces();
                if (l == null)
                    return null;
                return DocumentWorkspace_Document(l[index]);
            }
            catch
            {
                return null;
            }
        }

        public static string GetDocumentNameAt(int index)
        {
            try
            {
                System.Collections.IList l = GetDocumentWorkspaces();
                if (l == null)
                    return null;
                return DocumentWorkspace_DocumentName(l[index]);
            }
            catch
            {
                return null;
            }
        }

        public static double GetDocumentDpiAt(int index)
        {
            // A bad index flows through GetDocumentAt as null and comes out here as 0.0.
            return GetDocumentDpi(GetDocumentAt(index));
        }
        #endregion
    }
}
