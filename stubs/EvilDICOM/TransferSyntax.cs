// Stand-in for EvilDICOM's TransferSyntax: how a data set is encoded (value representations shown or implied, byte order).
namespace EvilDICOM.Core.Enums
{
    public enum TransferSyntax
    {
        IMPLICIT_VR_LITTLE_ENDIAN,
        EXPLICIT_VR_LITTLE_ENDIAN,
        EXPLICIT_VR_BIG_ENDIAN
    }
}
