// Stand-in for EvilDICOM's DICOMSelector: the elements of an object by their names; null when the object lacks one.
using EvilDICOM.Core.Element;

namespace EvilDICOM.Core.Selection
{
    public class DICOMSelector
    {
        private readonly DICOMObject dicom;

        public DICOMSelector(DICOMObject dicom) { this.dicom = dicom; }

        /// <summary>(0008,0060)</summary>
        public CodeString Modality => CS(0x00080060);
        /// <summary>(0028,0010)</summary>
        public UnsignedShort Rows => US(0x00280010);
        /// <summary>(0028,0011)</summary>
        public UnsignedShort Columns => US(0x00280011);
        /// <summary>(0028,0100)</summary>
        public UnsignedShort BitsAllocated => US(0x00280100);
        /// <summary>(0028,2110)</summary>
        public CodeString LossyImageCompression => CS(0x00282110);

        private CodeString CS(uint tag) => dicom.Find(tag) is byte[] v ? new CodeString(v) : null;
        private UnsignedShort US(uint tag) => dicom.Find(tag) is byte[] v ? new UnsignedShort(v) : null;
    }
}
