/*
 * Loads ScalStaticLib.dll at run time and binds its exports by name to typed delegate fields
 * through reflection, so the library needs no static import. LoadScalDll must run before the KSSL
 * wrappers can reach the library. Any export the loaded library lacks also leaves its field null,
 * and that wrapper then returns its default as well. Every entry except KSSLCP takes the library
 * pointer lib first, and the wrappers pass it through untouched. If m_ScalDebugLog is set before
 * loading, it records which file was loaded and which exports were missing.
 */
using System;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;

namespace WelleNex
{
    // The bridge to GreatCut's native library ScalStaticLib.dll: each KSSL member calls the library's entry of
    // the same name, and answers 0, false or IntPtr.Zero while the library is not loaded.
    public class SCALDLL
    {
        /// <summary>
        /// The native side calls this back with an IntPtr named plugin and expects no result; it
        /// uses Cdecl like the entries.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void DrawTempObjectsCallback(IntPtr plugin);

        // handed to KSSLLSDRWTOCLL; the field keeps the delegate alive while the library holds it
        public DrawTempObjectsCallback _ScalStaticLib_DrawTempObjectsCallback;

        /// <summary>
        /// Optional: LoadScalDll only logs when this is non-null. It is public, so the reflection
        /// loop in LoadScalDll never tries to bind it.
        /// </summary>
        public SCALDebugLog m_ScalDebugLog;

        /// <summary>
        /// C# long is 64 bits and int is 32, so each long parameter or result must be a 64-bit
        /// integer on the native side, and each int a 32-bit one.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate IntPtr CreateDelegate(long call, long scal, IntPtr hInstApp, IntPtr hInstPlugin);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate long LongDelegate(IntPtr lib);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate void VoidDelegate(IntPtr lib);

        /// <summary>
        /// A StringBuilder goes over as a writable character buffer, ANSI by default for these
        /// delegates, so the caller must give it enough Capacity for the name the library writes.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate void IndexNameDelegate(IntPtr lib, long index, StringBuilder name);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate void IntDelegate(IntPtr lib, int value);

        /// <summary>
        /// ref int passes pointers, so the native entry can write both flags back into the caller's
        /// variables.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate void FlagsDelegate(IntPtr lib, ref int cutterFlags, ref int modelFlags);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate void IntIntDelegate(IntPtr lib, int eventId, int value);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate void WindowDelegate(IntPtr lib, IntPtr parent);

        /// <summary>
        /// By default a bool result or parameter marshals as a 4-byte Win32 BOOL, so the native
        /// entry must use a 32-bit value, not a 1-byte bool.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate bool SendDelegate(IntPtr lib, string path, int target);

        /// <summary>
        /// Each string argument is copied into a temporary ANSI buffer that lives only for the
        /// call, so the library must not keep the pointer.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate void StringDelegate(IntPtr lib, string name);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate void WriteDelegate(IntPtr lib, string path, long flags);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate void CallbackDelegate(IntPtr lib, DrawTempObjectsCallback callback);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate bool SizeDelegate(IntPtr lib, double width, double height);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate void MakePathDelegate(IntPtr lib, long flag, IntPtr reserved);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate void RGBDelegate(IntPtr lib, bool has, double r, double g, double b);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate void CMYKDelegate(IntPtr lib, bool has, double c, double m, double y, double k);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate void PointDelegate(IntPtr lib, double x, double y);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate void CurveDelegate(IntPtr lib, double x1, double y1, double x2, double y2, double x, double y);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate void EndPathDelegate(IntPtr lib, bool closed, long flag);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate void ImageDelegate(IntPtr lib, double x, double y, double w, double h, string png);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate long LongLongDelegate(IntPtr lib, long value);

        /// <summary>
        /// ref double and ref long pass pointers, so the entry returns coordinates and a flag next
        /// to its long result.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate long TempPointDelegate(IntPtr lib, ref double x, ref double y, ref long flag);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate void NameDelegate(IntPtr lib, StringBuilder name);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate bool MarksDelegate(IntPtr lib, ref double lineWidthMm, ref double x, ref double y);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate long MarkPointDelegate(IntPtr lib, ref double x, ref double y);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate long PartDelegate(IntPtr lib, long part, ref bool closed);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate long PartPointDelegate(IntPtr lib, long part, long index, ref double x, ref double y);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate long SegmentPointDelegate(IntPtr lib, long seg, ref double x, ref double y);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate long SegmentPartDelegate(IntPtr lib, long seg, long part, ref bool closed);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate long SegmentPartPointDelegate(IntPtr lib, long seg, long part, long index, ref double x, ref double y);

        // one field an entry: m_ and the entry's name, by which LoadScalDll binds it
#pragma warning disable 0649
        private CreateDelegate m_KSSLCP;
        /// <summary>
        /// Fields with the same signature share one declaration. The declared delegate type is what
        /// LoadScalDll converts each export into, so a field listed under the wrong type would be
        /// called with the wrong signature.
        /// </summary>
        private LongDelegate m_KSSLVVV, m_KSSLVV, m_KSSLGTC, m_KSSLGCCI, m_KSSLGTM, m_KSSLGCMI, m_KSSLGRMTLTH, m_KSSLGRMTRTH, m_KSSLGRMBLTH, m_KSSLGRMBRTH, m_KSSLGRMSGXT, m_KSSLGRMSGYT;
        private VoidDelegate m_KSSLLPRFWCC, m_KSSLLPRFRCC, m_KSSLLWLD, m_KSSLBPE, m_KSSLEGR, m_KSSLMPBCP, m_KSSLMPECP, m_KSSLMPA, m_KSSLEPE;
        private IndexNameDelegate m_KSSLSCNI, m_KSSLGMNI;
        private IntDelegate m_KSSLSCCI, m_KSSLSCMI, m_KSSLSDU, m_KSSLSDO;
        private FlagsDelegate m_KSSLGCCAC;
        private IntIntDelegate m_KSSLLPRFRCCS;
        private WindowDelegate m_KSSLLMCW, m_KSSLLCSW, m_KSSLLSHLYW;
        private SendDelegate m_KSSLS2S;
        private StringDelegate m_KSSLLSPL, m_KSSLSDN, m_KSSLBGR, m_KSSLSLN;
        private WriteDelegate m_KSSLWPF;
        private CallbackDelegate m_KSSLLSDRWTOCLL;
        private SizeDelegate m_KSSLSDS;
        private MakePathDelegate m_KSSLMPB;
        private RGBDelegate m_KSSLSFRC, m_KSSLSSRC;
        private CMYKDelegate m_KSSLSFCC, m_KSSLSSMC;
        private PointDelegate m_KSSLMPV, m_KSSLMPL;
        private CurveDelegate m_KSSLMPZ;
        private EndPathDelegate m_KSSLMPE;
        private ImageDelegate m_KSSLMIGFF;
        private LongLongDelegate m_KSSLLDRWTOSD, m_KSSLGRMSGXTH, m_KSSLGRMSGYTH;
        private TempPointDelegate m_KSSLLDRWTOGP;
        private NameDelegate m_KSSLLDRWTOGN;
        private MarksDelegate m_KSSLGRMS;
        private MarkPointDelegate m_KSSLGRMTLMP, m_KSSLGRMTRMP, m_KSSLGRMBLMP, m_KSSLGRMBRMP;
        private PartDelegate m_KSSLGRMTLTT, m_KSSLGRMTRTT, m_KSSLGRMBLTT, m_KSSLGRMBRTT;
        private PartPointDelegate m_KSSLGRGTLP, m_KSSLGRMTRP, m_KSSLGRMBLP, m_KSSLGRMBRP;
        private SegmentPointDelegate m_KSSLGRMXSMP, m_KSSLGRMYSMP;
        private SegmentPartDelegate m_KSSLGRMSGXTT, m_KSSLGRMSGYTT;
        private SegmentPartPointDelegate m_KSSLGRMSGXP, m_KSSLGRMSGYP;
#pragma warning restore 0649

        /// <summary>
        /// Tries each folder in turn and stops at the first one whose ScalStaticLib.dll loads. It
        /// returns true then even if exports were missing, and false only when no folder gives a
        /// loadable library.
        /// </summary>
        public bool LoadScalDll()
        {
            // The assembly's own folder comes first, so a copy beside the plug-in is used before
            // the one under Program Files.
            string[] folders =
            {
                Path.GetDirectoryName(typeof(SCALDLL).Assembly.Location),
                Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles) + @"\GCC\GreatCut-S",
            };

            foreach (string folder in folders)
            {
                string path = Path.Combine(folder, "ScalStaticLib.dll");
                // A folder without the file is skipped without logging.
                if (!File.Exists(path))
                {
                    continue;
                }

                if (m_ScalDebugLog != null)
                {
                    m_ScalDebugLog.LogMessage("Load " + path);
                }

                // SetDllDirectory adds this folder to the process's DLL search path, so the
                // libraries ScalStaticLib.dll depends on are also found here. The setting stays in
                // force after this method returns.
                NativeMethods.SetDllDirectory(folder);
                IntPtr hLib = NativeMethods.LoadLibrary(path);
                // A zero handle means LoadLibrary failed, and the next folder is tried.
                if (hLib == IntPtr.Zero)
                {
                    continue;
                }

                // Only non-public instance fields are scanned, and in this class those are just
                // the m_KSSL delegate fields.
                foreach (FieldInfo field in typeof(SCALDLL).GetFields(BindingFlags.NonPublic | BindingFlags.Instance))
                {
                    // Substring(2) drops the m_ prefix, so m_KSSLGTC looks up the export KSSLGTC;
                    // a field whose name doesn't match an export stays null.
                    IntPtr proc = NativeMethods.GetProcAddress(hLib, field.Name.Substring(2));
                    if (proc != IntPtr.Zero)
                    {
                        // The pointer is wrapped in the field's own delegate type, which sets how
                        // every argument of that entry is marshalled.
                        field.SetValue(this, Marshal.GetDelegateForFunctionPointer(proc, field.FieldType));
                    }
                    else if (m_ScalDebugLog != null)
                    {
                        // The field stays null, and its wrapper then skips the native call.
                        m_ScalDebugLog.LogMessage("Missing " + field.Name.Substring(2));
                    }
                }
                // Later folders are never tried once one library has loaded.
                return true;
            }

            // Reached only when no folder had the file or every load failed.
            if (m_ScalDebugLog != null)
            {
                m_ScalDebugLog.LogMessage("ScalStaticLib.dll not found");
            }
            return false;
        }

        /// <summary>
        /// The only entry without a library pointer. An IntPtr.Zero result can come either from the
        /// native call or from an unbound entry.
        /// </summary>
        public IntPtr KSSLCP(long call, long scal, IntPtr hInstApp, IntPtr hInstPlugin)
        {
            return m_KSSLCP?.Invoke(call, scal, hInstApp, hInstPlugin) ?? IntPtr.Zero;
        }

        /// <summary>
        /// This wrapper and the next eleven each take only the library pointer and hand back the
        /// native long as it is.
        /// </summary>
        public long KSSLVVV(IntPtr lib)
        {
            return m_KSSLVVV?.Invoke(lib) ?? 0;
        }

        public long KSSLVV(IntPtr lib)
        {
            return m_KSSLVV?.Invoke(lib) ?? 0;
        }

        public long KSSLGTC(IntPtr lib)
        {
            return m_KSSLGTC?.Invoke(lib) ?? 0;
        }

        public long KSSLGCCI(IntPtr lib)
        {
            return m_KSSLGCCI?.Invoke(lib) ?? 0;
        }

        public long KSSLGTM(IntPtr lib)
        {
            return m_KSSLGTM?.Invoke(lib) ?? 0;
        }

        public long KSSLGCMI(IntPtr lib)
        {
            return m_KSSLGCMI?.Invoke(lib) ?? 0;
        }

        public long KSSLGRMTLTH(IntPtr lib)
        {
            return m_KSSLGRMTLTH?.Invoke(lib) ?? 0;
        }

        public long KSSLGRMTRTH(IntPtr lib)
        {
            return m_KSSLGRMTRTH?.Invoke(lib) ?? 0;
        }

        public long KSSLGRMBLTH(IntPtr lib)
        {
            return m_KSSLGRMBLTH?.Invoke(lib) ?? 0;
        }

        public long KSSLGRMBRTH(IntPtr lib)
        {
            return m_KSSLGRMBRTH?.Invoke(lib) ?? 0;
        }

        public long KSSLGRMSGXT(IntPtr lib)
        {
            return m_KSSLGRMSGXT?.Invoke(lib) ?? 0;
        }

        public long KSSLGRMSGYT(IntPtr lib)
        {
            return m_KSSLGRMSGYT?.Invoke(lib) ?? 0;
        }

        /// <summary>
        /// This wrapper and the next eight return nothing. With an unbound entry the call is
        /// skipped, and the caller gets no sign of it.
        /// </summary>
        public void KSSLLPRFWCC(IntPtr lib)
        {
            m_KSSLLPRFWCC?.Invoke(lib);
        }

        public void KSSLLPRFRCC(IntPtr lib)
        {
            m_KSSLLPRFRCC?.Invoke(lib);
        }

        public void KSSLLWLD(IntPtr lib)
        {
            m_KSSLLWLD?.Invoke(lib);
        }

        public void KSSLBPE(IntPtr lib)
        {
            m_KSSLBPE?.Invoke(lib);
        }

        public void KSSLEGR(IntPtr lib)
        {
            m_KSSLEGR?.Invoke(lib);
        }

        public void KSSLMPBCP(IntPtr lib)
        {
            m_KSSLMPBCP?.Invoke(lib);
        }

        public void KSSLMPECP(IntPtr lib)
        {
            m_KSSLMPECP?.Invoke(lib);
        }

        public void KSSLMPA(IntPtr lib)
        {
            m_KSSLMPA?.Invoke(lib);
        }

        public void KSSLEPE(IntPtr lib)
        {
            m_KSSLEPE?.Invoke(lib);
        }

        /// <summary>
        /// The library writes the name for index into the builder. If the entry is unbound, the
        /// builder keeps whatever it held before; the same holds for KSSLGMNI.
        /// </summary>
        public void KSSLSCNI(IntPtr lib, long index, StringBuilder name)
        {
            m_KSSLSCNI?.Invoke(lib, index, name);
        }

        public void KSSLGMNI(IntPtr lib, long index, StringBuilder name)
        {
            m_KSSLGMNI?.Invoke(lib, index, name);
        }

        /// <summary>
        /// value goes over as a 32-bit int in this wrapper and the next three.
        /// </summary>
        public void KSSLSCCI(IntPtr lib, int value)
        {
            m_KSSLSCCI?.Invoke(lib, value);
        }

        public void KSSLSCMI(IntPtr lib, int value)
        {
            m_KSSLSCMI?.Invoke(lib, value);
        }

        public void KSSLSDU(IntPtr lib, int value)
        {
            m_KSSLSDU?.Invoke(lib, value);
        }

        public void KSSLSDO(IntPtr lib, int value)
        {
            m_KSSLSDO?.Invoke(lib, value);
        }

        /// <summary>
        /// Both flags come back through the ref parameters. If the entry is unbound they keep the
        /// caller's values, so callers must set them beforehand.
        /// </summary>
        public void KSSLGCCAC(IntPtr lib, ref int cutterFlags, ref int modelFlags)
        {
            m_KSSLGCCAC?.Invoke(lib, ref cutterFlags, ref modelFlags);
        }

        public void KSSLLPRFRCCS(IntPtr lib, int eventId, int value)
        {
            m_KSSLLPRFRCCS?.Invoke(lib, eventId, value);
        }

        /// <summary>
        /// parent is a raw window handle, passed on unchanged by this wrapper and the next two.
        /// </summary>
        public void KSSLLMCW(IntPtr lib, IntPtr parent)
        {
            m_KSSLLMCW?.Invoke(lib, parent);
        }

        public void KSSLLCSW(IntPtr lib, IntPtr parent)
        {
            m_KSSLLCSW?.Invoke(lib, parent);
        }

        public void KSSLLSHLYW(IntPtr lib, IntPtr parent)
        {
            m_KSSLLSHLYW?.Invoke(lib, parent);
        }

        /// <summary>
        /// path is sent as an ANSI string. A false result comes either from the library or from an
        /// unbound entry.
        /// </summary>
        public bool KSSLS2S(IntPtr lib, string path, int target)
        {
            return m_KSSLS2S?.Invoke(lib, path, target) ?? false;
        }

        public void KSSLLSPL(IntPtr lib, string name)
        {
            m_KSSLLSPL?.Invoke(lib, name);
        }

        public void KSSLSDN(IntPtr lib, string name)
        {
            m_KSSLSDN?.Invoke(lib, name);
        }

        public void KSSLBGR(IntPtr lib, string name)
        {
            m_KSSLBGR?.Invoke(lib, name);
        }

        public void KSSLSLN(IntPtr lib, string name)
        {
            m_KSSLSLN?.Invoke(lib, name);
        }

        /// <summary>
        /// flags is 64-bit here, unlike the int values above.
        /// </summary>
        public void KSSLWPF(IntPtr lib, string path, long flags)
        {
            m_KSSLWPF?.Invoke(lib, path, flags);
        }

        /// <summary>
        /// Pass the delegate stored in _ScalStaticLib_DrawTempObjectsCallback, because the
        /// marshalled pointer is only valid while its delegate stays reachable.
        /// </summary>
        public void KSSLLSDRWTOCLL(IntPtr lib, DrawTempObjectsCallback callback)
        {
            m_KSSLLSDRWTOCLL?.Invoke(lib, callback);
        }

        public bool KSSLSDS(IntPtr lib, double width, double height)
        {
            return m_KSSLSDS?.Invoke(lib, width, height) ?? false;
        }

        public void KSSLMPB(IntPtr lib, long flag, IntPtr reserved)
        {
            m_KSSLMPB?.Invoke(lib, flag, reserved);
        }

        /// <summary>
        /// The first two wrappers here send RGB components and the next two send CMYK, each after
        /// the has flag. The doubles are forwarded without any scaling, so the caller must use the
        /// range the library expects.
        /// </summary>
        public void KSSLSFRC(IntPtr lib, bool has, double r, double g, double b)
        {
            m_KSSLSFRC?.Invoke(lib, has, r, g, b);
        }

        public void KSSLSSRC(IntPtr lib, bool has, double r, double g, double b)
        {
            m_KSSLSSRC?.Invoke(lib, has, r, g, b);
        }

        public void KSSLSFCC(IntPtr lib, bool has, double c, double m, double y, double k)
        {
            m_KSSLSFCC?.Invoke(lib, has, c, m, y, k);
        }

        public void KSSLSSMC(IntPtr lib, bool has, double c, double m, double y, double k)
        {
            m_KSSLSSMC?.Invoke(lib, has, c, m, y, k);
        }

        /// <summary>
        /// KSSLMPV and KSSLMPL send one coordinate pair. KSSLMPZ sends three pairs in the order x1,
        /// y1, x2, y2, x, y, and KSSLMPE sends closed and a 64-bit flag.
        /// </summary>
        public void KSSLMPV(IntPtr lib, double x, double y)
        {
            m_KSSLMPV?.Invoke(lib, x, y);
        }

        public void KSSLMPL(IntPtr lib, double x, double y)
        {
            m_KSSLMPL?.Invoke(lib, x, y);
        }

        public void KSSLMPZ(IntPtr lib, double x1, double y1, double x2, double y2, double x, double y)
        {
            m_KSSLMPZ?.Invoke(lib, x1, y1, x2, y2, x, y);
        }

        public void KSSLMPE(IntPtr lib, bool closed, long flag)
        {
            m_KSSLMPE?.Invoke(lib, closed, flag);
        }

        /// <summary>
        /// The png string is copied as ANSI for the call only, together with the four doubles x, y,
        /// w and h.
        /// </summary>
        public void KSSLMIGFF(IntPtr lib, double x, double y, double w, double h, string png)
        {
            m_KSSLMIGFF?.Invoke(lib, x, y, w, h, png);
        }

        /// <summary>
        /// This wrapper and the next two take one long argument and return the native long as it
        /// is.
        /// </summary>
        public long KSSLLDRWTOSD(IntPtr lib, long value)
        {
            return m_KSSLLDRWTOSD?.Invoke(lib, value) ?? 0;
        }

        public long KSSLGRMSGXTH(IntPtr lib, long value)
        {
            return m_KSSLGRMSGXTH?.Invoke(lib, value) ?? 0;
        }

        public long KSSLGRMSGYTH(IntPtr lib, long value)
        {
            return m_KSSLGRMSGYTH?.Invoke(lib, value) ?? 0;
        }

        /// <summary>
        /// x, y and flag are written back by reference next to the long result. When the entry is
        /// unbound, all three keep the caller's values and the result is 0.
        /// </summary>
        public long KSSLLDRWTOGP(IntPtr lib, ref double x, ref double y, ref long flag)
        {
            return m_KSSLLDRWTOGP?.Invoke(lib, ref x, ref y, ref flag) ?? 0;
        }

        /// <summary>
        /// The library fills name, so the caller must size its Capacity before the call.
        /// </summary>
        public void KSSLLDRWTOGN(IntPtr lib, StringBuilder name)
        {
            m_KSSLLDRWTOGN?.Invoke(lib, name);
        }

        /// <summary>
        /// The entry fills lineWidthMm, x and y, and its bool result is read as a 4-byte value.
        /// </summary>
        public bool KSSLGRMS(IntPtr lib, ref double lineWidthMm, ref double x, ref double y)
        {
            return m_KSSLGRMS?.Invoke(lib, ref lineWidthMm, ref x, ref y) ?? false;
        }

        /// <summary>
        /// This wrapper and the next three return a long and write a point into x and y.
        /// </summary>
        public long KSSLGRMTLMP(IntPtr lib, ref double x, ref double y)
        {
            return m_KSSLGRMTLMP?.Invoke(lib, ref x, ref y) ?? 0;
        }

        public long KSSLGRMTRMP(IntPtr lib, ref double x, ref double y)
        {
            return m_KSSLGRMTRMP?.Invoke(lib, ref x, ref y) ?? 0;
        }

        public long KSSLGRMBLMP(IntPtr lib, ref double x, ref double y)
        {
            return m_KSSLGRMBLMP?.Invoke(lib, ref x, ref y) ?? 0;
        }

        public long KSSLGRMBRMP(IntPtr lib, ref double x, ref double y)
        {
            return m_KSSLGRMBRMP?.Invoke(lib, ref x, ref y) ?? 0;
        }

        /// <summary>
        /// This wrapper and the next three take a part number and report through closed. By default
        /// closed marshals as a 4-byte BOOL on the native side.
        /// </summary>
        public long KSSLGRMTLTT(IntPtr lib, long part, ref bool closed)
        {
            return m_KSSLGRMTLTT?.Invoke(lib, part, ref closed) ?? 0;
        }

        public long KSSLGRMTRTT(IntPtr lib, long part, ref bool closed)
        {
            return m_KSSLGRMTRTT?.Invoke(lib, part, ref closed) ?? 0;
        }

        public long KSSLGRMBLTT(IntPtr lib, long part, ref bool closed)
        {
            return m_KSSLGRMBLTT?.Invoke(lib, part, ref closed) ?? 0;
        }

        public long KSSLGRMBRTT(IntPtr lib, long part, ref bool closed)
        {
            return m_KSSLGRMBRTT?.Invoke(lib, part, ref closed) ?? 0;
        }

        /// <summary>
        /// This wrapper and the next three add a point index after the part and return the
        /// coordinates through x and y.
        /// </summary>
        public long KSSLGRGTLP(IntPtr lib, long part, long index, ref double x, ref double y)
        {
            return m_KSSLGRGTLP?.Invoke(lib, part, index, ref x, ref y) ?? 0;
        }

        public long KSSLGRMTRP(IntPtr lib, long part, long index, ref double x, ref double y)
        {
            return m_KSSLGRMTRP?.Invoke(lib, part, index, ref x, ref y) ?? 0;
        }

        public long KSSLGRMBLP(IntPtr lib, long part, long index, ref double x, ref double y)
        {
            return m_KSSLGRMBLP?.Invoke(lib, part, index, ref x, ref y) ?? 0;
        }

        public long KSSLGRMBRP(IntPtr lib, long part, long index, ref double x, ref double y)
        {
            return m_KSSLGRMBRP?.Invoke(lib, part, index, ref x, ref y) ?? 0;
        }

        /// <summary>
        /// The segment versions follow, each with seg right after lib: two with only x and y, two
        /// with part and closed, and two with part, index, x and y.
        /// </summary>
        public long KSSLGRMXSMP(IntPtr lib, long seg, ref double x, ref double y)
        {
            return m_KSSLGRMXSMP?.Invoke(lib, seg, ref x, ref y) ?? 0;
        }

        public long KSSLGRMYSMP(IntPtr lib, long seg, ref double x, ref double y)
        {
            return m_KSSLGRMYSMP?.Invoke(lib, seg, ref x, ref y) ?? 0;
        }

        public long KSSLGRMSGXTT(IntPtr lib, long seg, long part, ref bool closed)
        {
            return m_KSSLGRMSGXTT?.Invoke(lib, seg, part, ref closed) ?? 0;
        }

        public long KSSLGRMSGYTT(IntPtr lib, long seg, long part, ref bool closed)
        {
            return m_KSSLGRMSGYTT?.Invoke(lib, seg, part, ref closed) ?? 0;
        }

        /// <summary>
        /// seg, part and index are all 64-bit here. When the entry is unbound, x and y keep the
        /// caller's values.
        /// </summary>
        public long KSSLGRMSGXP(IntPtr lib, long seg, long part, long index, ref double x, ref double y)
        {
            return m_KSSLGRMSGXP?.Invoke(lib, seg, part, index, ref x, ref y) ?? 0;
        }

        public long KSSLGRMSGYP(IntPtr lib, long seg, long part, long index, ref double x, ref double y)
        {
            return m_KSSLGRMSGYP?.Invoke(lib, seg, part, index, ref x, ref y) ?? 0;
        }
    }
}
