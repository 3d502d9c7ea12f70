// Stand-in for the managed Media Foundation wrapper, written from its callers in src/BradeRo.
// GUID holders: attribute keys, media (sub)types, services, device class, transform category.
// Only the names the callers use are declared; the values are Media Foundation's own.

using System;

namespace MediaFoundation
{
    /// <summary>
    /// Attribute keys (media type, presentation descriptor, event, topology node, device).
    /// </summary>
    public class MFAttributesClsid
    {
        public static readonly Guid MF_MT_MAJOR_TYPE = new Guid("48eba18e-f8c9-4687-bf11-0a74c9f96a8f");
        public static readonly Guid MF_MT_SUBTYPE = new Guid("f7e34c9a-42e8-4714-b74b-cb29d72c35e5");
        public static readonly Guid MF_MT_FRAME_SIZE = new Guid("1652c33d-d6b2-4012-b834-72030849a37d");
        public static readonly Guid MF_MT_FRAME_RATE = new Guid("c459a2e8-3d2c-4e44-b132-fee5156c7bb0");
        public static readonly Guid MF_MT_FRAME_RATE_RANGE_MIN = new Guid("d2e7558c-dc1f-403f-9a72-d28bb1eb3b5e");
        public static readonly Guid MF_MT_FRAME_RATE_RANGE_MAX = new Guid("e3371d41-b4cf-4a05-bd4e-20b88bb2c4d6");
        public static readonly Guid MF_MT_PIXEL_ASPECT_RATIO = new Guid("c6376a1e-8d0a-4027-be45-6d9a0ad39bb6");
        public static readonly Guid MF_MT_DEFAULT_STRIDE = new Guid("644b4e48-1e02-4516-b0eb-c01ca9d49ac6");
        public static readonly Guid MF_MT_SAMPLE_SIZE = new Guid("dad3ab78-1990-408b-bce2-eba673dacc10");
        public static readonly Guid MF_MT_INTERLACE_MODE = new Guid("e2724bb8-e676-4806-b4b2-a8d6efb44ccd");
        public static readonly Guid MF_MT_AVG_BITRATE = new Guid("20332624-fb0d-4d9e-bd0d-cbf6786c102e");
        public static readonly Guid MF_MT_ALL_SAMPLES_INDEPENDENT = new Guid("c9173739-5e56-461c-b713-46fb995cb95f");
        public static readonly Guid MF_MT_AUDIO_NUM_CHANNELS = new Guid("37e48bf5-645e-4c5b-89de-ada9e29b696a");
        public static readonly Guid MF_MT_AUDIO_SAMPLES_PER_SECOND = new Guid("5faeeae7-0290-4c31-9e8a-c534f68d9dba");
        public static readonly Guid MF_MT_AUDIO_BLOCK_ALIGNMENT = new Guid("322de230-9eeb-43bd-ab7a-ff412251541d");
        public static readonly Guid MF_MT_AUDIO_AVG_BYTES_PER_SECOND = new Guid("1aab75c8-cfef-451c-ab95-ac034b8e1731");
        public static readonly Guid MF_MT_AUDIO_BITS_PER_SAMPLE = new Guid("f2deb57f-40fa-4764-aa33-ed4f2d1ff669");
        public static readonly Guid MF_PD_DURATION = new Guid("6c990d33-bb8e-477a-8598-0d5d96fcd88a");
        public static readonly Guid MF_EVENT_TOPOLOGY_STATUS = new Guid("30c5018d-9a53-454b-ad9e-6d5f8fa7c43b");
        public static readonly Guid MF_TOPONODE_SOURCE = new Guid("835c58ec-e075-4bc7-bcba-4de000df9ae6");
        public static readonly Guid MF_TOPONODE_PRESENTATION_DESCRIPTOR = new Guid("835c58ed-e075-4bc7-bcba-4de000df9ae6");
        public static readonly Guid MF_TOPONODE_STREAM_DESCRIPTOR = new Guid("835c58ef-e075-4bc7-bcba-4de000df9ae6");
        public static readonly Guid MF_DEVSOURCE_ATTRIBUTE_FRIENDLY_NAME = new Guid("60d0e559-52f8-4fa2-bbce-acdb34a8ec01");
        public static readonly Guid MF_DEVSOURCE_ATTRIBUTE_SOURCE_TYPE = new Guid("c60ac5fe-252a-478f-a0ef-bc8fa5f7cad3");
        public static readonly Guid MF_DEVSOURCE_ATTRIBUTE_SOURCE_TYPE_VIDCAP_SYMBOLIC_LINK = new Guid("58f0aad8-22bf-4f8a-bb3d-d2c4978c6e2f");
    }

    /// <summary>
    /// Major types and subtypes. Most subtypes are a FourCC (or a WAVE format tag) in the first
    /// four bytes of the base GUID XXXXXXXX-0000-0010-8000-00AA00389B71.
    /// </summary>
    public class MFMediaType
    {
        public static readonly Guid Audio = new Guid("73647561-0000-0010-8000-00aa00389b71");
        public static readonly Guid Video = new Guid("73646976-0000-0010-8000-00aa00389b71");
        public static readonly Guid Default = new Guid("81a412e6-8103-4b06-857f-1862781024ac");

        // Audio (WAVE format tags)
        public static readonly Guid PCM = Tag(0x0001);
        public static readonly Guid Float = Tag(0x0003);
        public static readonly Guid DTS = Tag(0x0008);
        public static readonly Guid DRM = Tag(0x0009);
        public static readonly Guid MSP1 = Tag(0x000A);
        public static readonly Guid MPEG = Tag(0x0050);
        public static readonly Guid MP3 = Tag(0x0055);
        public static readonly Guid ADTS = Tag(0x1600);
        public static readonly Guid AAC = Tag(0x1610);
        public static readonly Guid ALAC = Tag(0x6C61);
        public static readonly Guid FLAC = Tag(0xF1AC);

        // Video, uncompressed RGB (D3DFORMAT codes)
        public static readonly Guid RGB24 = Tag(20);
        public static readonly Guid ARGB32 = Tag(21);
        public static readonly Guid RGB32 = Tag(22);

        // Video, FourCC
        public static readonly Guid AI44 = FourCC("AI44");
        public static readonly Guid AYUV = FourCC("AYUV");
        public static readonly Guid DV25 = FourCC("dv25");
        public static readonly Guid DV50 = FourCC("dv50");
        public static readonly Guid DVC = FourCC("dvc ");
        public static readonly Guid DVH1 = FourCC("dvh1");
        public static readonly Guid DVHD = FourCC("dvhd");
        public static readonly Guid DVSD = FourCC("dvsd");
        public static readonly Guid DVSL = FourCC("dvsl");
        public static readonly Guid H264 = FourCC("H264");
        public static readonly Guid H265 = FourCC("H265");
        public static readonly Guid HEVC = FourCC("HEVC");
        public static readonly Guid HEVC_ES = FourCC("HEVS");
        public static readonly Guid I420 = FourCC("I420");
        public static readonly Guid IYUV = FourCC("IYUV");
        public static readonly Guid M4S2 = FourCC("M4S2");
        public static readonly Guid MJPG = FourCC("MJPG");
        public static readonly Guid MP43 = FourCC("MP43");
        public static readonly Guid MP4S = FourCC("MP4S");
        public static readonly Guid MP4V = FourCC("MP4V");
        public static readonly Guid MPEG2 = new Guid("e06d8026-db46-11cf-b4d1-00805f6cbbea");
        public static readonly Guid MPG1 = FourCC("MPG1");
        public static readonly Guid MSS1 = FourCC("MSS1");
        public static readonly Guid MSS2 = FourCC("MSS2");
        public static readonly Guid NV11 = FourCC("NV11");
        public static readonly Guid NV12 = FourCC("NV12");
        public static readonly Guid O420 = FourCC("O420");
        public static readonly Guid P010 = FourCC("P010");
        public static readonly Guid P016 = FourCC("P016");
        public static readonly Guid P210 = FourCC("P210");
        public static readonly Guid P216 = FourCC("P216");
        public static readonly Guid UYVY = FourCC("UYVY");
        public static readonly Guid VP80 = FourCC("VP80");
        public static readonly Guid VP90 = FourCC("VP90");
        public static readonly Guid WMV1 = FourCC("WMV1");
        public static readonly Guid WMV2 = FourCC("WMV2");
        public static readonly Guid WMV3 = FourCC("WMV3");
        public static readonly Guid WVC1 = FourCC("WVC1");
        public static readonly Guid Y210 = FourCC("Y210");
        public static readonly Guid Y216 = FourCC("Y216");
        public static readonly Guid Y410 = FourCC("Y410");
        public static readonly Guid Y416 = FourCC("Y416");
        public static readonly Guid Y41P = FourCC("Y41P");
        public static readonly Guid Y41T = FourCC("Y41T");
        public static readonly Guid Y42T = FourCC("Y42T");
        public static readonly Guid YUY2 = FourCC("YUY2");
        public static readonly Guid YV12 = FourCC("YV12");
        public static readonly Guid YVU9 = FourCC("YVU9");
        public static readonly Guid YVYU = FourCC("YVYU");
        public static readonly Guid v210 = FourCC("v210");
        public static readonly Guid v216 = FourCC("v216");
        public static readonly Guid v410 = FourCC("v410");

        /// <summary>
        /// The base GUID with Code in its first four bytes.
        /// </summary>
        private static Guid Tag(int Code)
        {
            return new Guid(Code, 0x0000, 0x0010, 0x80, 0x00, 0x00, 0xAA, 0x00, 0x38, 0x9B, 0x71);
        }

        /// <summary>
        /// The base GUID with a four-character code (first character in the lowest byte).
        /// </summary>
        private static Guid FourCC(string Code)
        {
            return Tag(Code[0] | (Code[1] << 8) | (Code[2] << 16) | (Code[3] << 24));
        }
    }

    /// <summary>
    /// Service GUIDs for MFExtern.MFGetService.
    /// </summary>
    public class MFServices
    {
        public static readonly Guid MF_RATE_CONTROL_SERVICE = new Guid("866fa297-b802-4bf8-9dc9-5e3b6a9f53c9");
        public static readonly Guid MR_POLICY_VOLUME_SERVICE = new Guid("1abaa2ac-9d3b-47c6-ab48-c59506de784d");
        public static readonly Guid MR_VIDEO_RENDER_SERVICE = new Guid("1092a86c-ab1a-459a-a336-831fbc4d11ff");
    }

    /// <summary>
    /// Class GUIDs.
    /// </summary>
    public class CLSID
    {
        public static readonly Guid MF_DEVSOURCE_ATTRIBUTE_SOURCE_TYPE_VIDCAP_GUID = new Guid("fb6c4281-0353-11d1-905f-0000c0cc16ba");
    }

    /// <summary>
    /// Transform categories for MFExtern.MFTEnumEx.
    /// </summary>
    public class MFTransformCategory
    {
        public static readonly Guid MFT_CATEGORY_VIDEO_PROCESSOR = new Guid("302ea3fc-aa5f-47f9-9f7a-c2188bb16302");
    }
}
