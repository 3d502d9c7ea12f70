// Stand-in for the managed Media Foundation wrapper, written from its callers in src/BradeRo.
// Result codes the stand-in returns besides the three HResult names the callers use.

namespace MediaFoundation
{
    /// <summary>
    /// Media Foundation and COM result codes (Windows SDK values).
    /// </summary>
    internal static class HR
    {
        public const HResult S_OK = HResult.S_OK;
        public const HResult E_FAIL = HResult.E_FAIL;
        public const HResult E_NOINTERFACE = unchecked((HResult)0x80004002);
        public const HResult E_POINTER = unchecked((HResult)0x80004003);
        public const HResult E_INVALIDARG = unchecked((HResult)0x80070057);
        public const HResult E_FILE_NOT_FOUND = unchecked((HResult)0x80070002);
        public const HResult MF_E_INVALIDREQUEST = unchecked((HResult)0xC00D36B2);
        public const HResult MF_E_INVALIDSTREAMNUMBER = unchecked((HResult)0xC00D36B3);
        public const HResult MF_E_INVALIDMEDIATYPE = unchecked((HResult)0xC00D36B4);
        public const HResult MF_E_NOTACCEPTING = unchecked((HResult)0xC00D36B5);
        public const HResult MF_E_NO_MORE_TYPES = unchecked((HResult)0xC00D36B9);
        public const HResult MF_E_UNSUPPORTED_SERVICE = unchecked((HResult)0xC00D36BA);
        public const HResult MF_E_UNEXPECTED = unchecked((HResult)0xC00D36BB);
        public const HResult MF_E_INVALIDTYPE = unchecked((HResult)0xC00D36BD);
        public const HResult MF_E_UNSUPPORTED_BYTESTREAM_TYPE = unchecked((HResult)0xC00D36C4);
        public const HResult MF_E_ATTRIBUTENOTFOUND = unchecked((HResult)0xC00D36E6);
        public const HResult MF_E_SHUTDOWN = unchecked((HResult)0xC00D3E85);
        public const HResult MF_E_TRANSFORM_TYPE_NOT_SET = unchecked((HResult)0xC00D6D60);
        public const HResult MF_E_TRANSFORM_NEED_MORE_INPUT = unchecked((HResult)0xC00D6D72);
    }
}
