/*
 * Base for property-based file types that carry a ControlContext, whose text for the type name
 * becomes the display name given to the base class. It also watches an Int32 property used as an
 * info button and opens the assembly's home page URL with Process.Start when that value changes to
 * nonzero; ResetInfoButton makes the next read count as the starting state.
 */
namespace PropertyBasedFileTypes
{
    using System;
    using System.Reflection;
    using PaintDotNet;
    using System.ComponentModel;
    using System.Diagnostics;

    using ControlExtensions;

    internal abstract class PropertyBasedFileTypeWithContext : PropertyBasedFileType
    {
        protected Type ClassType;
        protected ControlContext Context;
#region "Utility Functions"
        protected string HomeUrl
        {
            get { return ((AssemblyCompanyHomeAttribute)GetType().Assembly.GetCustomAttributes(typeof(AssemblyCompanyHomeAttribute), false)[0]).Url; }
        }

        /// <summary>
        /// -1 means no value recorded yet, so the first call after construction or ResetInfoButton
        /// only stores the value.
        /// </summary>
        private int lastInfoButtonValue = -1;

        protected void ResetInfoButton()
        {
            lastInfoButtonValue = -1;
        }

        protected void HandleInfoButtonClick(PropertyBasedSaveConfigToken token,
            object propertyName)
        {
            int val = token.GetProperty<PaintDotNet.PropertySystem.Int32Property>(propertyName).Value;

            // Handles the initial no-change-yet state
            if (lastInfoButtonValue == -1)
            {
                lastInfoButtonValue = val;
            }

            // Example: a first call with 0 stores 0; a later call with 1 differs, stores 1 and
            // opens the page; a further call with 1 does nothing.
            if (lastInfoButtonValue != val)
            {
                lastInfoButtonValue = val;

                if (val != 0)
                {
                    try
                    {
                        Process.Start(HomeUrl);
                    } 
                    catch(Win32Exception)
                    {
                        // happens when no protocol is registered that handles
                        // the URL, i.e., no browser present.  Just swallow it.
                    } 
                    catch (Exception ex)
                    {
                        Ui.Test("Exception" + ex.Message + "\n" + ex.StackTrace);
                        // Other exceptions are rethrown after the Ui.Test call, keeping the
                        // original stack trace.
                        throw;
                    }
                }
            }
        }
#endregion
        internal PropertyBasedFileTypeWithContext(Type classType, ControlContext context,
            FileTypeFlags ftf,
            string[] extensions
            )
            :
            base(context.MapKeyToText(classType.Name), ftf, extensions)
        {
            ClassType = classType;
            Context = context;
        }

        /// <summary>
        /// Gets the context for classType through ControlContext.GetContext and chains to the main
        /// constructor.
        /// </summary>
        internal PropertyBasedFileTypeWithContext(Type classType,
            FileTypeFlags ftf,
            string[] extensions
            )
            :
            this(classType, ControlExtensions.ControlContext.GetContext(classType), ftf, extensions)
        {
        }
    }
}
