/*
 * Holds option controls and looks them up by identifier, asking each element in turn through
 * OptionControlById or CollectId. Find returns the first match in list order and throws when
 * nothing matches.
 */
using System;
using System.Collections.Generic;

namespace OptionControls {
    public class OptionControlList: List<OptionControl> {
        public void Validate() {
            HashSet<string> ids = new HashSet<string>();
            foreach(var upperOptionControl in this) {
                // One shared set is passed to every element, and any non-null return is reported
                // as a repeated identifier.
                string id = upperOptionControl.CollectId(ids);
                if(id != null) {
                    throw new ArgumentException(string.Format("OptionControlList contains two times the enum identifier '{0}'", id));
                }
            }
        }

        public OptionControl Find(Enum optId) {
            // Matches by the enum member's name, so that name must equal the control's id.
            return Find(optId.ToString());
        }

        public OptionControl Find(string id) {
            foreach(var upperOptionControl in this) {
                OptionControl oc = upperOptionControl.OptionControlById(id);
                if(oc != null) {
                    return oc;
                }
            }
            throw new ArgumentException(string.Format("OptionControlList does not contain identifier '{0}'", id));
        }
    }
}
