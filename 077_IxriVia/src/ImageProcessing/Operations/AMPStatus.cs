/*
 * Three-state flag: not yet known, enabled or disabled.
 */
namespace IxriVia.ImageProcessing.Operations
{
    public enum AMPStatus { Unknown, Enabled, Disabled }
}
