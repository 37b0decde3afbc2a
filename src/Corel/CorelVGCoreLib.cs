/*
 * Declares local copies of enumerations from the VGCore COM type library so managed code can
 * exchange file filters, image modes, outline and segment kinds, shape kinds, measurement units
 * and message box options with the host as plain integers. Each enum carries a TypeIdentifier
 * built from the same library GUID plus the enum's full COM name, which lets the runtime treat it
 * as equivalent to an identically identified type embedded in another assembly. There are no
 * methods or shared state: callers only cast, compare or pass these values. The numbers are what
 * cross the interop boundary, so members must keep the values listed here.
 */
namespace Corel.Interop.VGCore
{
    #region CorelVGCore_enums

    /// <summary>
    /// The scope GUID and identifier string must match the type library exactly; altering either,
    /// or the namespace and name of the enum, breaks type equivalence with other assemblies that
    /// embed the same type.
    /// </summary>
    [System.Runtime.InteropServices.TypeIdentifier("95E23C91-BC5A-49F3-8CD1-1FC515597048", "Corel.Interop.VGCore.cdrFilter")]
    public enum cdrFilter
    {
        /// <summary>
        /// As the zero member, this is what default(cdrFilter) and any unassigned field of this
        /// type hold.
        /// </summary>
        cdrAutoSense = 0,
        cdr3DMF = 1559, // 0x0000061F
        cdrAI = 1305, // 0x00000519
        cdrAI9 = 1333, // 0x00000535
        cdrAT1 = 1303, // 0x00000517
        cdrAVI = 1536, // 0x00000600
        cdrBMP = 769, // 0x00000301
        cdrCAL = 800, // 0x00000320
        cdrCDR = 1795, // 0x00000703
        cdrCDT = 1800, // 0x00000708
        cdrCDX = 1796, // 0x00000704
        cdrCGM = 1280, // 0x00000500
        cdrCLK = 1802, // 0x0000070A
        cdrCMX5 = 1794, // 0x00000702
        cdrCMX6 = 1793, // 0x00000701
        cdrCPT = 1808, // 0x00000710
        /// <summary>
        /// cdrCPT, cdrCPT10, cdrCPT11 and cdrCPT9 all equal 1808, so they cannot be told apart at
        /// run time. ToString on 1808 yields one of these names with no guaranteed choice, and a
        /// switch may have a case for only one of them, since a second one is a duplicate label and
        /// fails to compile.
        /// </summary>
        cdrCPT10 = 1808, // 0x00000710
        cdrCPT11 = 1808, // 0x00000710
        cdrCPT8 = 1799, // 0x00000707
        cdrCPT9 = 1808, // 0x00000710
        cdrCPX = 1797, // 0x00000705
        cdrCUR = 785, // 0x00000311
        cdrDCS = 801, // 0x00000321
        cdrDOC = 2068, // 0x00000814
        cdrDRW = 1339, // 0x0000053B
        /// <summary>
        /// cdrDSF is an alias of cdrDRW (1339); any comparison against one also matches the other.
        /// </summary>
        cdrDSF = 1339, // 0x0000053B
        cdrDWG = 1328, // 0x00000530
        cdrDXF = 1296, // 0x00000510
        cdrEMF = 1300, // 0x00000514
        cdrEPS = 1289, // 0x00000509
        cdrEPSPhotoPaint = 804, // 0x00000324
        cdrEXE = 786, // 0x00000312
        cdrFH = 1344, // 0x00000540
        cdrFMV = 1329, // 0x00000531
        cdrFPX = 806, // 0x00000326
        cdrGEM = 1284, // 0x00000504
        cdrGIF = 773, // 0x00000305
        cdrGIFAnimation = 1558, // 0x00000616
        cdrHPGL = 1281, // 0x00000501
        cdrHTML = 1557, // 0x00000615
        cdrICO = 784, // 0x00000310
        cdrIMG = 787, // 0x00000313
        cdrJP2 = 820, // 0x00000334
        cdrJPC = 821, // 0x00000335
        cdrJPEG = 774, // 0x00000306
        cdrJPG2000Import = 818, // 0x00000332
        cdrMAC = 791, // 0x00000317
        cdrMacWord5 = 2052, // 0x00000804
        cdrMET = 1291, // 0x0000050B
        cdrMIF = 2165, // 0x00000875
        cdrNAP = 1292, // 0x0000050C
        cdrOS2BMP = 792, // 0x00000318
        cdrPAT = 1801, // 0x00000709
        cdrPCD = 775, // 0x00000307
        cdrPCX = 770, // 0x00000302
        /// <summary>
        /// cdrPDF shares 1333 with cdrAI9, so code that tests for PDF also accepts a value that was
        /// set as cdrAI9.
        /// </summary>
        cdrPDF = 1333, // 0x00000535
        cdrPIC = 1334, // 0x00000536
        cdrPICT = 1293, // 0x0000050D
        /// <summary>
        /// cdrPLT and cdrHPGL are both 1281.
        /// </summary>
        cdrPLT = 1281, // 0x00000501
        cdrPNG = 802, // 0x00000322
        cdrPP4 = 789, // 0x00000315
        cdrPP5 = 803, // 0x00000323
        cdrPPF = 819, // 0x00000333
        cdrPPT = 1548, // 0x0000060C
        cdrPSD = 788, // 0x00000314
        /// <summary>
        /// Same value as cdrEPS (1289), while cdrPSInterpreted is a distinct 1290.
        /// </summary>
        cdrPSEncapsulated = 1289, // 0x00000509
        cdrPSInterpreted = 1290, // 0x0000050A
        cdrQTM = 1542, // 0x00000606
        cdrQTVR = 1560, // 0x00000618
        cdrQuattroPro = 2067, // 0x00000813
        cdrRIFF = 807, // 0x00000327
        cdrRTF = 2053, // 0x00000805
        cdrSAM = 2063, // 0x0000080F
        cdrSCT = 776, // 0x00000308
        cdrSHW = 1806, // 0x0000070E
        cdrSVG = 1345, // 0x00000541
        cdrSVGZ = 1347, // 0x00000543
        cdrSWF = 1343, // 0x0000053F
        cdrTGA = 771, // 0x00000303
        cdrTIFF = 772, // 0x00000304
        cdrTTF = 1302, // 0x00000516
        cdrTXT = 2048, // 0x00000800
        cdrVSD = 1315, // 0x00000523
        cdrWI = 793, // 0x00000319
        cdrWKS = 2066, // 0x00000812
        cdrWMF = 1294, // 0x0000050E
        cdrWord2 = 2050, // 0x00000802
        cdrWord55 = 2051, // 0x00000803
        cdrWord95 = 2049, // 0x00000801
        /// <summary>
        /// cdrWord2000 and cdrDOC are both 2068.
        /// </summary>
        cdrWord2000 = 2068, // 0x00000814
        cdrWP4 = 2058, // 0x0000080A
        cdrWP50 = 2057, // 0x00000809
        cdrWP51 = 2056, // 0x00000808
        cdrWP9 = 2055, // 0x00000807
        /// <summary>
        /// cdrWPD and cdrWP9 are both 2055.
        /// </summary>
        cdrWPD = 2055, // 0x00000807
        cdrWPG = 1287, // 0x00000507
        cdrWPM = 2166, // 0x00000876
        cdrWS4 = 2164, // 0x00000874
        cdrWS6 = 2163, // 0x00000873
        cdrWS7 = 2060, // 0x0000080C
        cdrWS2000 = 2061, // 0x0000080D
        /// <summary>
        /// cdrWSD and cdrWS2000 are both 2061, and on the next alias, cdrWVL and cdrWI are both
        /// 793.
        /// </summary>
        cdrWSD = 2061, // 0x0000080D
        cdrWSW = 2059, // 0x0000080B
        cdrWVL = 793, // 0x00000319
        cdrXCF = 816, // 0x00000330
        cdrXLS = 2064, // 0x00000810
        cdrXPM = 809, // 0x00000329
        cdrXY = 2062, // 0x0000080E
        cdrCSL = 1810, // 0x00000712
        cdrDES = 1805, // 0x0000070D
        cdrPSP = 822, // 0x00000336
        cdrRAW = 823, // 0x00000337
        cdrCGZ = 2315, // 0x0000090B
        cdrCMX64 = 1811, // 0x00000713
        cdrPUB = 1349 // 0x00000545
    }

    [System.Runtime.InteropServices.TypeIdentifier("95E23C91-BC5A-49F3-8CD1-1FC515597048", "Corel.Interop.VGCore.cdrImageType")]
    public enum cdrImageType
    {
        /// <summary>
        /// Members run contiguously from 0 to 10, so a single range check from the first member to
        /// the last covers every defined image type.
        /// </summary>
        cdrBlackAndWhiteImage = 0,
        cdr16ColorsImage = 1,
        cdrGrayscaleImage = 2,
        cdrPalettedImage = 3,
        cdrRGBColorImage = 4,
        cdrCMYKColorImage = 5,
        cdrDuotoneImage = 6,
        cdrLABImage = 7,
        cdrCMYKMultiChannelImage = 8,
        cdrRGBMultiChannelImage = 9,
        cdrSpotMultiChannelImage = 10
    }

    [System.Runtime.InteropServices.TypeIdentifier("95E23C91-BC5A-49F3-8CD1-1FC515597048", "Corel.Interop.VGCore.cdrOutlineType")]
    public enum cdrOutlineType
    {
        /// <summary>
        /// cdrNoOutline is the zero value, so an unset cdrOutlineType reads as having no outline.
        /// </summary>
        cdrNoOutline = 0,
        cdrOutline = 1,
        cdrEnhancedOutline = 2
    }

    [System.Runtime.InteropServices.TypeIdentifier("95E23C91-BC5A-49F3-8CD1-1FC515597048", "Corel.Interop.VGCore.cdrSegmentType")]
    public enum cdrSegmentType
    {
        cdrLineSegment = 0,
        cdrCurveSegment = 1,
        cdrMixedSegments = 2
    }

    [System.Runtime.InteropServices.TypeIdentifier("95E23C91-BC5A-49F3-8CD1-1FC515597048", "Corel.Interop.VGCore.cdrShapeType")]
    public enum cdrShapeType
    {
        /// <summary>
        /// cdrNoShape is zero and is therefore what an uninitialized cdrShapeType holds; members
        /// after it run without gaps from 1 to 27.
        /// </summary>
        cdrNoShape = 0,
        cdrRectangleShape = 1,
        cdrEllipseShape = 2,
        cdrCurveShape = 3,
        cdrPolygonShape = 4,
        cdrBitmapShape = 5,
        cdrTextShape = 6,
        cdrGroupShape = 7,
        cdrSelectionShape = 8,
        cdrGuidelineShape = 9,
        cdrBlendGroupShape = 10, // 0x0000000A
        cdrExtrudeGroupShape = 11, // 0x0000000B
        cdrOLEObjectShape = 12, // 0x0000000C
        cdrContourGroupShape = 13, // 0x0000000D
        cdrLinearDimensionShape = 14, // 0x0000000E
        cdrBevelGroupShape = 15, // 0x0000000F
        cdrDropShadowGroupShape = 16, // 0x00000010
        cdr3DObjectShape = 17, // 0x00000011
        cdrArtisticMediaGroupShape = 18, // 0x00000012
        cdrConnectorShape = 19, // 0x00000013
        cdrMeshFillShape = 20, // 0x00000014
        cdrCustomShape = 21, // 0x00000015
        cdrCustomEffectGroupShape = 22, // 0x00000016
        cdrSymbolShape = 23, // 0x00000017
        cdrHTMLFormObjectShape = 24, // 0x00000018
        cdrHTMLActiveObjectShape = 25, // 0x00000019
        cdrPerfectShape = 26, // 0x0000001A
        cdrEPSShape = 27 // 0x0000001B
    }

    [System.Runtime.InteropServices.TypeIdentifier("95E23C91-BC5A-49F3-8CD1-1FC515597048", "Corel.Interop.VGCore.cdrUnit")]
    public enum cdrUnit
    {
        /// <summary>
        /// The zero member is cdrTenthMicron, not cdrInch, so an unset cdrUnit means tenth-micron
        /// units.
        /// </summary>
        cdrTenthMicron = 0,
        cdrInch = 1,
        cdrFoot = 2,
        cdrMillimeter = 3,
        cdrCentimeter = 4,
        cdrPixel = 5,
        cdrMile = 6,
        cdrMeter = 7,
        cdrKilometer = 8,
        cdrDidots = 9,
        cdrAgate = 10, // 0x0000000A
        cdrYard = 11, // 0x0000000B
        cdrPica = 12, // 0x0000000C
        cdrCicero = 13, // 0x0000000D
        cdrPoint = 14, // 0x0000000E
        cdrUnitQ = 15, // 0x0000000F
        cdrUnitH = 16 // 0x00000010
    }

    [System.Runtime.InteropServices.TypeIdentifier("95E23C91-BC5A-49F3-8CD1-1FC515597048", "Corel.Interop.VGCore.cuiMessageBoxFlags")]
    public enum cuiMessageBoxFlags
    {
        /// <summary>
        /// Default is zero and sets no option; NoAutoWrap is the only other defined value.
        /// </summary>
        Default = 0,
        NoAutoWrap = 1
    }
    #endregion CorelVGCore_enums
}
