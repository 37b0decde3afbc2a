/*
 * Moves geometry between the active Corel page and an external library reached through scalDll and
 * scalLibPtr, in both directions. ExtractArtwork brackets the whole send with KSSLBPE and KSSLEPE
 * and walks every non-special layer; ExtractShapeCurves recurses through groups and hands each
 * shape to ExtractCurves, ExtractTextCurves or ExtractBitmap, which send colours, names and path
 * points. DrawTempObjects and AddRegMarks go the other way: they pull point streams from the
 * library and build curves on new layers, dividing coordinates by 96 and subtracting y from the
 * page height. m_PageHeight, written by ExtractArtwork or NativeWeld, must be set before
 * ExtractCurves or ExtractBitmap convert coordinates. m_bUseSelection and
 * m_bCorelHasShapeVisibleProperty decide which shapes are touched, and m_LastError holds the
 * reason for the last false return. Weld chains an extraction, a library call, removal of the
 * originals and DrawTempObjects.
 */
using System;
using Corel.Interop.VGCore;

namespace WelleNex
{
    /// <summary>
    /// One instance carries settings and page state from one call to the next, so ExtractArtwork
    /// must run before any method that reads m_PageHeight or the version flag.
    /// </summary>
    public class CorelDrawExtract
    {
        /// <summary>
        /// Reasons stored in m_LastError when a public method returns false. A successful call
        /// leaves m_LastError unchanged, so read it only after a false result. kERROR_NONE and
        /// kERROR_GENERAL are never assigned here, and DrawTempObjects also uses kERROR_NO_PAGE for
        /// library and curve failures.
        /// </summary>
        public enum CDE_ERROR
        {
            kERROR_NONE=0,
            kERROR_GENERAL=1,
            kERROR_NO_DOC=2,
            kERROR_DOC_SIZE_INVALID=3,
            kERROR_NO_SHAPES=4,
            kERROR_NO_REGMARKS=5,
            kERROR_NO_PAGE=6,
        }

        /// <summary>
        /// Record codes returned by KSSLLDRWTOGP and cast straight to this enum. A value outside 0
        /// to 7 matches no branch in DrawTempObjects, so that loop simply asks for the next record.
        /// </summary>
        public enum CDE_DRAWTEMPOBJ
        {
            kDRAWTEMPOBJ_ERROR = 0,
            kDRAWTEMPOBJ_START_OBJECT_PATHS = 1,
            kDRAWTEMPOBJ_PT_OK = 2,
            kDRAWTEMPOBJ_START_PATH = 3,
            kDRAWTEMPOBJ_END_PATH_CLOSE = 4,
            kDRAWTEMPOBJ_END_PATH_OPEN = 5,
            kDRAWTEMPOBJ_END_OBJECT_PATHS = 6,
            kDRAWTEMPOBJ_END_OBJECTS = 7,
        }


        /// <summary>
        /// Filled from the active document's name by ExtractArtwork and NativeWeld.
        /// </summary>
        public string					m_DocName;
		/// <summary>
		/// When true, SVG export covers only the selection, ExtractShapeCurves skips unselected
		/// shapes, and DeleteArtwork and HideArtwork touch only selected shapes.
		/// </summary>
		public bool						m_bUseSelection;
		private double					m_PageWidth;
		/// <summary>
		/// Page height used to flip y in ExtractCurves and ExtractBitmap. It stays 0 until
		/// ExtractArtwork or NativeWeld sets it, and a 0 here gives negative y values.
		/// </summary>
		private double					m_PageHeight;
		public CDE_ERROR				m_LastError;
		/// <summary>
		/// Cleared by ExportSvg and ExtractArtwork. Only ExtractArtwork sets it, when it meets a
		/// layer named SCAL.REGMARKS.
		/// </summary>
		public bool						m_bHasRegMarks;
		/// <summary>
		/// Incremented before each bitmap export, so the temp files are named corel1.png,
		/// corel2.png and so on. It is never reset, so names stay distinct for the life of this
		/// instance.
		/// </summary>
		private int                     m_BitmapCounter;
        /// <summary>
        /// Sent to the library by KSSLSDO. A value of 0 also makes ExtractArtwork swap width and
        /// height in the size it sends to KSSLSDS.
        /// </summary>
        public int                      m_MatOrientation;
		/// <summary>
		/// Starts true. ExtractArtwork clears it for major version 17 with minor below 4, and
		/// nothing sets it back. While it is false, visibility checks are skipped and HideArtwork
		/// changes nothing.
		/// </summary>
		private bool					m_bCorelHasShapeVisibleProperty = true;
		private int						m_CorelVersionMajor;
		private int						m_CorelVersionMinor;

		/// <summary>
		/// Optional logger. Every log call first checks it for null, so leaving it null turns
		/// logging off.
		/// </summary>
		private SCALDebugLog            m_SCALDebugLog = null;

        public void SetDebugLog(SCALDebugLog dlog)
        {
            m_SCALDebugLog = dlog;
        }

        /// <summary>
        /// Returns null when no document is active and does not set m_LastError in that case.
        /// </summary>
        public string GetDocName(Application app)
		{
			if (m_SCALDebugLog != null)
			{
				m_SCALDebugLog.LogMessage("GetDocName");
			}

			Document corelDoc = app.ActiveDocument;

			if (corelDoc == null)
			{
				return null;
			}

			if (m_SCALDebugLog != null)
			{
				m_SCALDebugLog.LogMessage("DocName:"+corelDoc.Name);
			}
			return corelDoc.Name;
		}


		/// <summary>
		/// Writes the current page, or the selection when m_bUseSelection is set, to an SVG file at
		/// path. A missing document or page sets m_LastError. Any exception is shown in a message
		/// box and returns false without touching m_LastError.
		/// </summary>
		public bool ExportSvg(Application app, string path)
		{

			if (m_SCALDebugLog != null)
			{
				m_SCALDebugLog.LogMessage("Export: " + path);
			}

			try
			{
				// Cleared here although nothing in this method sets it back to true.
				m_bHasRegMarks = false;
	
				Document corelDoc = app.ActiveDocument;

				if (corelDoc == null)
				{
					m_LastError = CDE_ERROR.kERROR_NO_DOC;
					return false;
				}

				Page corelPage = app.ActivePage;

				if(corelPage==null)
				{
					m_LastError = CDE_ERROR.kERROR_NO_PAGE;
					return false;
				}

				StructExportOptions exportOptions = new StructExportOptions();
				// General export options...
				exportOptions.UseColorProfile = false;

				exportOptions.MaintainLayers = true;

				exportOptions.Overwrite = true;

				StructPaletteOptions exportPaletteOptions = null; // pass nothing (NULL) instead of a Options object

				// Defaults to the whole current page; the selection flag narrows the range.
				cdrExportRange exportRange = cdrExportRange.cdrCurrentPage;

				if (m_bUseSelection)
				{
					exportRange = cdrExportRange.cdrSelection;
				}

				// ExportEx hands back a filter object to configure, and Finish below performs the
				// export, so every property must be set before that call.
				ExportFilter exportFilter = corelDoc.ExportEx(path, cdrFilter.cdrSVG, exportRange, exportOptions, exportPaletteOptions);

				// One array is reused for each late-bound property set, each time holding only the
				// new value.
				System.Object[] setPropertyParams = new System.Object[1];

				setPropertyParams[0] = 1;

				// Sets the property by name through reflection on the COM filter. If the filter
				// has no property of that name, InvokeMember throws and control goes to the catch,
				// which returns false.
				exportFilter.GetType().InvokeMember("Version",
				   System.Reflection.BindingFlags.SetProperty, null,
				   exportFilter, setPropertyParams);

				setPropertyParams[0] = true;
				exportFilter.GetType().InvokeMember("TextAsCurves",
				   System.Reflection.BindingFlags.SetProperty, null,
				   exportFilter, setPropertyParams);

				setPropertyParams[0] = true;
				exportFilter.GetType().InvokeMember("EmbedImages",
				   System.Reflection.BindingFlags.SetProperty, null,
				   exportFilter, setPropertyParams);
				// Nothing is written until this call, after the three properties above are
				// applied.
				exportFilter.Finish();
			}
			catch (Exception ex)
			{
				System.Windows.MessageBox.Show(ex.Message);
				return false;
			}
			
		return true;
		}

	public void ExtractShape(SCALDLL scalDll, System.IntPtr scalLibPtr, SubPaths subPaths)
	{
			foreach (SubPath subPath in subPaths)
			{
			}
	}

	/// <summary>
	/// Asks the library for shapes with KSSLLDRWTOSD, then reads records from KSSLLDRWTOGP until
	/// END_OBJECTS or ERROR and rebuilds them as Corel curves on one new layer. It returns true
	/// even when the loop ends on ERROR. Each START_OBJECT_PATHS renames that same layer, so the
	/// layer keeps the name sent with the last object.
	/// </summary>
	public bool DrawTempObjects(Application app, SCALDLL scalDll, System.IntPtr scalLibPtr, long layerFlags)
	{
		Document corelDoc = app.ActiveDocument;

		if (corelDoc == null)
		{
			m_LastError = CDE_ERROR.kERROR_NO_DOC;
			return false;
		}

		Page corelPage = app.ActivePage;
		if(corelPage==null)
		{
			m_LastError = CDE_ERROR.kERROR_NO_PAGE;
			return false;
		}

		// Used to flip library y values: a point maps to (x / 96, pageHeight - y / 96).
		double pageHeight = corelPage.SizeHeight;

		// The layer is created before the library call, so it stays on the page even when that
		// call fails.
		Corel.Interop.VGCore.Layer newLayer = corelPage.CreateLayer("SCAL");
		double x=0.0, y=0.0;
		// Control points kept across records while a curve segment is being assembled.
		double cx1 = 0.0, cy1 = 0.0, cx2 = 0.0, cy2 = 0.0;

		long result = scalDll.KSSLLDRWTOSD(scalLibPtr, layerFlags); /* get the shapes from SCAL */
		if(result==0)
		{
			m_LastError = CDE_ERROR.kERROR_NO_PAGE;
			return false;
		}
		long flag = 0;
		SubPath curveSubpath = null;
		Curve curve = null;
		// Number of curve points collected so far for the pending segment: 0, 1 or 2.
		long ptCounter = 0;
		bool done = false;
		// Counts every point received since the method started and is never reset per object. Once
		// any point has arrived, each later END_OBJECT_PATHS that has a curve adds a shape.
		long numPoints = 0;
		while(!done)
		{
			// x, y and flag are overwritten on every call; flag is only read for PT_OK records.
			result = scalDll.KSSLLDRWTOGP(scalLibPtr, ref x, ref y, ref flag);
			CDE_DRAWTEMPOBJ tempObject = (CDE_DRAWTEMPOBJ)result;

			if (tempObject == CDE_DRAWTEMPOBJ.kDRAWTEMPOBJ_START_OBJECT_PATHS)
			{
				// Buffer of capacity 128 that receives the object's name from KSSLLDRWTOGN.
				System.Text.StringBuilder strBuilder = new System.Text.StringBuilder(128);

				scalDll.KSSLLDRWTOGN(scalLibPtr, strBuilder);
				newLayer.Name = strBuilder.ToString();

				// Each object starts a fresh Curve, and the following START_PATH records add
				// subpaths to it.
				curve = app.CreateCurve(corelDoc);
			}
			else if (tempObject == CDE_DRAWTEMPOBJ.kDRAWTEMPOBJ_START_PATH)
			{
				if (curve == null)
				{
					m_LastError = CDE_ERROR.kERROR_NO_PAGE;
					return false;
				}
				// Example: x = 192, y = 288 and pageHeight = 11 give a start node at (2.0, 8.0).
				curveSubpath = curve.CreateSubPath(x / 96, pageHeight - y / 96);
			}
			else if (tempObject == CDE_DRAWTEMPOBJ.kDRAWTEMPOBJ_PT_OK)
			{
				// Point handling: a flag other than 2 with no segment pending adds a straight
				// line. Flag 2 stores the point as cx1. The next point becomes cx2 whatever its
				// flag, and the one after that is the end point, which completes a curve segment.
				// The counter is tested before the flag, so the second and third points of a curve
				// are never read as lines.
				numPoints++;

				if (1 == ptCounter)
				{
					cx2 = x;
					cy2 = y;
					ptCounter++;
				}
				else if (2 == ptCounter)
				{
					// Passes the end point first, then the two stored control points in the order
					// they arrived, all scaled and flipped, and resets the counter for the next
					// segment.
					curveSubpath.AppendCurveSegment2(x / 96, pageHeight - y / 96, cx1 / 96, pageHeight - cy1 / 96, cx2 / 96, pageHeight - cy2 / 96, false);
					ptCounter = 0;
				}
				else if (flag != 2)
				{
					curveSubpath.AppendLineSegment(x / 96, pageHeight - y / 96, false);
				}
				else if (0 == ptCounter)
				{
					cx1 = x;
					cy1 = y;
					ptCounter++;
				}
			}
			else if (tempObject == CDE_DRAWTEMPOBJ.kDRAWTEMPOBJ_END_PATH_CLOSE)
			{
				curveSubpath.Closed = true;
			}
			else if (tempObject == CDE_DRAWTEMPOBJ.kDRAWTEMPOBJ_END_PATH_OPEN)
			{
				curveSubpath.Closed = false;
			}
			else if (tempObject == CDE_DRAWTEMPOBJ.kDRAWTEMPOBJ_END_OBJECT_PATHS)
			{
				// An object with no curve, or ending before any point has arrived, adds nothing.
				// Otherwise the curve gets no fill and a black outline of pen width 1.
				if (curve != null && numPoints > 0)
				{
					// The layer makes a new shape from the assembled curve; that shape is the one
					// styled below.
					Corel.Interop.VGCore.Shape newCurve = newLayer.CreateCurve(curve);
					Outline outline = newCurve.Outline;
					Color color = app.CreateRGBColor(0, 0, 0);
					newCurve.Fill.ApplyNoFill();
					outline.Type = cdrOutlineType.cdrOutline;
					outline.Color = color;
					outline.PenWidth = 1;
				}
			}
			else if (tempObject == CDE_DRAWTEMPOBJ.kDRAWTEMPOBJ_END_OBJECTS
				|| tempObject == CDE_DRAWTEMPOBJ.kDRAWTEMPOBJ_ERROR)
			{
				// ERROR and END_OBJECTS both end the loop; no other record code can stop it.
				done = true;
			}
		}
		return true;
	}

	/// <summary>
	/// Draws registration marks from the library onto a layer named SCAL.REGMARKS, created the
	/// first time a corner or segment group has parts. For each group it asks for a part count,
	/// draws one zero-length marker named reg1_..., then draws each part as a curve named reg_....
	/// The groups are the four corners tl, tr, bl and br, then each X and Y segment. The layer is
	/// locked at the end, and the method returns false when no group had any parts.
	/// </summary>
	public bool AddRegMarks(Application app, SCALDLL scalDll, System.IntPtr scalLibPtr)
	{
		if (m_SCALDebugLog != null)
		{
			m_SCALDebugLog.LogMessage("Add Marks");
		}

		// The return value is not checked, so marks are still requested when extraction finds no
		// shapes. This call also refreshes m_PageHeight and the version flag.
		ExtractArtwork(app, scalDll, scalLibPtr); 


		double lw = 0.0, x=0.0, y=0.0;


		if (m_SCALDebugLog != null)
		{
			m_SCALDebugLog.LogMessage("GRMS");
		}

		// lw sets every outline width as lw / 25.4. x and y appear only in the reg1_segx and
		// reg1_segy names.
		bool result =  scalDll.KSSLGRMS(scalLibPtr, ref lw, ref x, ref y);


		if (result == false)
		{

			m_LastError = CDE_ERROR.kERROR_NO_REGMARKS;
			return false;
		}

		Document corelDoc = app.ActiveDocument;

		if (corelDoc == null)
		{
			m_LastError = CDE_ERROR.kERROR_NO_DOC;
			return false;
		}

		Page corelPage = app.ActivePage;
		if(corelPage==null)
		{
			m_LastError = CDE_ERROR.kERROR_NO_PAGE;
			return false;
		}

		double pageHeight = corelPage.SizeHeight;


		Corel.Interop.VGCore.Layer newLayer = null;
		// Counts groups with at least one part; if it is still 0 at the end, the method returns
		// false.
		long num = 0;

		double cx = 0.0, cy = 0.0;
		// Scratch coordinates shared by every group below. px1 and py1 keep the first control
		// point because cx and cy are reused for the end point.
		double cx1= 0.0, cy1 = 0.0, cx2 = 0.0, cy2 = 0.0, px1 = 0.0, py1 = 0.0;


		long numParts = scalDll.KSSLGRMTLTH(scalLibPtr);

		if (numParts > 0)
		{
			// Later groups reuse this layer through the null checks before their CreateLayer
			// calls.
			newLayer = corelPage.CreateLayer("SCAL.REGMARKS"); 
			num++;

            // When the library reports a start point, the marker is a subpath that starts and ends
            // on that same point: zero length, open, with no fill and a black outline.
            long start = scalDll.KSSLGRMTLMP(scalLibPtr, ref cx, ref cy);
            if (start > 0)
            {
				Curve curve = app.CreateCurve(corelDoc);
			    SubPath subPath = curve.CreateSubPath(cx / 96, pageHeight - cy / 96);
                subPath.AppendLineSegment(cx / 96, pageHeight - cy / 96, false);

			    subPath.Closed = false;

			    Corel.Interop.VGCore.Shape newCurve = newLayer.CreateCurve(curve);
			    Outline outline = newCurve.Outline;
			    Color color = app.CreateRGBColor(0, 0, 0);
			    newCurve.Fill.ApplyNoFill();
			    outline.Type = cdrOutlineType.cdrOutline;
			    outline.Color = color;
			    // Pen width and width are both set from lw. Example: lw = 1 gives 1 / 25.4, about
			    // 0.0394.
			    outline.PenWidth = lw / 25.4;
			    outline.Width = lw / 25.4;
			    newCurve.Name = "reg1_tl";
            }
        }

        // Each part comes with a point count and a closed flag from KSSLGRMTLTT. A part with no
        // points is skipped and gets no shape.
        for (long r = 0; r < numParts; r++)
		{
			bool closed = false;

			long numPts = scalDll.KSSLGRMTLTT(scalLibPtr, r, ref closed);
			if (numPts > 0)
			{
				long index = 0;

				// Index post-increments, so points are fetched in order 0, 1, 2 and so on, and the
				// first one starts the subpath.
				long type = scalDll.KSSLGRGTLP(scalLibPtr, r, index++, ref cx, ref cy);

				Curve curve = app.CreateCurve(corelDoc);
				SubPath subPath = curve.CreateSubPath(cx / 96, pageHeight - cy / 96);

				// The first point is used up. The loop then takes one point per line, or three per
				// curve when a point has type 2. Example with 5 points: start, a line (3 left),
				// then a type-2 point with two more fetched make a curve (0 left).
				numPts--;
				while (numPts > 0)
				{
					type = scalDll.KSSLGRGTLP(scalLibPtr, r, index++, ref cx, ref cy);

					if (type != 2)
					{
						subPath.AppendLineSegment(cx / 96, pageHeight - cy / 96, false);

						numPts--;

					}
					else
					{
						// A curve needs this point plus two more. With fewer than 3 left, the loop
						// stops and the part keeps only the segments built so far.
						if (numPts < 3)
						{
							break;
						}

						type = scalDll.KSSLGRGTLP(scalLibPtr, r, index++, ref cx1, ref cy1);
						type = scalDll.KSSLGRGTLP(scalLibPtr, r, index++, ref cx2, ref cy2);

						// The third point fetched is passed as the end, then the type-2 point and
						// the second point as control points. The other groups use the same order
						// through px1.
						subPath.AppendCurveSegment2(cx2 / 96, pageHeight - cy2 / 96, cx / 96, pageHeight - cy / 96, cx1 / 96, pageHeight - cy1 / 96, false);

						numPts -= 3;
					}

				}

				subPath.Closed = closed;

				Corel.Interop.VGCore.Shape newCurve = newLayer.CreateCurve(curve);
	            // Closed parts get a solid black fill and no outline; open parts get no fill and a
	            // black outline of width lw / 25.4.
	            if (closed)
	            {
	                Color color = app.CreateRGBColor(0, 0, 0);
	                newCurve.Fill.ApplyUniformFill(color);
	                newCurve.Outline.Type = cdrOutlineType.cdrNoOutline;
	            }
	            else
	            {
	                Color color = app.CreateRGBColor(0, 0, 0);
	                newCurve.Fill.ApplyNoFill();
	                newCurve.Outline.Type = cdrOutlineType.cdrOutline;
	                newCurve.Outline.Color = color;
	                newCurve.Outline.PenWidth = lw/25.4;
					newCurve.Outline.Width = lw/25.4;
	            }
	            // Every part in this corner gets the same name, so parts are told apart only by
	            // position.
	            newCurve.Name = "reg_tl";
            }
        }

        // The top-right group follows the same steps as top-left, using its own library calls.
        numParts = scalDll.KSSLGRMTRTH(scalLibPtr);

        if (numParts > 0)
        {
            if (newLayer == null)
            {
                newLayer = corelPage.CreateLayer("SCAL.REGMARKS");
            }
            num++;

            long start = scalDll.KSSLGRMTRMP(scalLibPtr, ref cx, ref cy);
            if (start > 0)
            {
                Curve curve = app.CreateCurve(corelDoc);
                SubPath subPath = curve.CreateSubPath(cx / 96, pageHeight - cy / 96);
                subPath.AppendLineSegment(cx / 96, pageHeight - cy / 96, false);

                subPath.Closed = false;

                Corel.Interop.VGCore.Shape newCurve = newLayer.CreateCurve(curve);
                Outline outline = newCurve.Outline;
                Color color = app.CreateRGBColor(0, 0, 0);
                newCurve.Fill.ApplyNoFill();
                outline.Type = cdrOutlineType.cdrOutline;
                outline.Color = color;
                outline.PenWidth = lw / 25.4;
				outline.Width = lw / 25.4;

                newCurve.Name = "reg1_tr";
            }
        }

        for (long r = 0; r < numParts; r++)
        {
            bool closed = false;

            long numPts = scalDll.KSSLGRMTRTT(scalLibPtr, r, ref closed);
            if (numPts > 0)
            {
                long index = 0;

                long type = scalDll.KSSLGRMTRP(scalLibPtr, r, index++, ref cx, ref cy);

                Curve curve = app.CreateCurve(corelDoc);
                SubPath subPath = curve.CreateSubPath(cx / 96, pageHeight - cy / 96);

                numPts--;
                while (numPts > 0)
                {
                    type = scalDll.KSSLGRMTRP(scalLibPtr, r, index++, ref cx, ref cy);

                    if (type != 2)
                    {
                        subPath.AppendLineSegment(cx / 96, pageHeight - cy / 96, false);

                        numPts--;

                    }
                    else
                    {
                        if (numPts < 3)
                        {
                            break;
                        }

                        // Keeps the type-2 point, because cx and cy are about to be overwritten by
                        // the third point, which becomes the end.
                        px1 = cx;
                        py1 = cy;

                        type = scalDll.KSSLGRMTRP(scalLibPtr, r, index++, ref cx1, ref cy1);
                        type = scalDll.KSSLGRMTRP(scalLibPtr, r, index++, ref cx, ref cy);

                        subPath.AppendCurveSegment2(cx / 96, pageHeight - cy / 96, px1 / 96, pageHeight - py1 / 96, cx1 / 96, pageHeight - cy1 / 96, false);

                        numPts -= 3;
                    }

                }

                subPath.Closed = closed;

                Corel.Interop.VGCore.Shape newCurve = newLayer.CreateCurve(curve);
                if (closed)
                {
                    Color color = app.CreateRGBColor(0, 0, 0);
                    newCurve.Fill.ApplyUniformFill(color);
                    newCurve.Outline.Type = cdrOutlineType.cdrNoOutline;
                }
                else
                {
                    Color color = app.CreateRGBColor(0, 0, 0);
                    newCurve.Fill.ApplyNoFill();
                    newCurve.Outline.Type = cdrOutlineType.cdrOutline;
                    newCurve.Outline.Color = color;
                    newCurve.Outline.PenWidth = lw / 25.4;
					newCurve.Outline.Width = lw / 25.4;
                }
                newCurve.Name = "reg_tr";
            }
        }


        // The bottom-left group follows the same steps.
        numParts = scalDll.KSSLGRMBLTH(scalLibPtr);

        if (numParts > 0)
        {
            if (newLayer == null)
            {
                newLayer = corelPage.CreateLayer("SCAL.REGMARKS");
            }
            num++;

            long start = scalDll.KSSLGRMBLMP(scalLibPtr, ref cx, ref cy);
            if (start > 0)
            {
                Curve curve = app.CreateCurve(corelDoc);
                SubPath subPath = curve.CreateSubPath(cx / 96, pageHeight - cy / 96);
                subPath.AppendLineSegment(cx / 96, pageHeight - cy / 96, false);

                subPath.Closed = false;

                Corel.Interop.VGCore.Shape newCurve = newLayer.CreateCurve(curve);
                Outline outline = newCurve.Outline;
                Color color = app.CreateRGBColor(0, 0, 0);
                newCurve.Fill.ApplyNoFill();
                outline.Type = cdrOutlineType.cdrOutline;
                outline.Color = color;
                outline.PenWidth = lw / 25.4;
				outline.Width = lw / 25.4;
                newCurve.Name = "reg1_bl";
            }
        }

        for (long r = 0; r < numParts; r++)
        {
            bool closed = false;

            long numPts = scalDll.KSSLGRMBLTT(scalLibPtr, r, ref closed);
            if (numPts > 0)
            {
                long index = 0;

                long type = scalDll.KSSLGRMBLP(scalLibPtr, r, index++, ref cx, ref cy);

                Curve curve = app.CreateCurve(corelDoc);
                SubPath subPath = curve.CreateSubPath(cx / 96, pageHeight - cy / 96);

                numPts--;
                while (numPts > 0)
                {
                    type = scalDll.KSSLGRMBLP(scalLibPtr, r, index++, ref cx, ref cy);

                    if (type != 2)
                    {
                        subPath.AppendLineSegment(cx / 96, pageHeight - cy / 96, false);

                        numPts--;

                    }
                    else
                    {
                        if (numPts < 3)
                        {
                            break;
                        }

                        px1 = cx;
                        py1 = cy;

                        type = scalDll.KSSLGRMBLP(scalLibPtr, r, index++, ref cx1, ref cy1);
                        type = scalDll.KSSLGRMBLP(scalLibPtr, r, index++, ref cx, ref cy);

                        subPath.AppendCurveSegment2(cx / 96, pageHeight - cy / 96, px1 / 96, pageHeight - py1 / 96, cx1 / 96, pageHeight - cy1 / 96, false);

                        numPts -= 3;
                    }

                }

                subPath.Closed = closed;

                Corel.Interop.VGCore.Shape newCurve = newLayer.CreateCurve(curve);
                if (closed)
                {
                    Color color = app.CreateRGBColor(0, 0, 0);
                    newCurve.Fill.ApplyUniformFill(color);
                    newCurve.Outline.Type = cdrOutlineType.cdrNoOutline;
                }
                else
                {
                    Color color = app.CreateRGBColor(0, 0, 0);
                    newCurve.Fill.ApplyNoFill();
                    newCurve.Outline.Type = cdrOutlineType.cdrOutline;
                    newCurve.Outline.Color = color;
                    newCurve.Outline.PenWidth = lw / 25.4;
					newCurve.Outline.Width = lw / 25.4;
                }
                newCurve.Name = "reg_bl";
            }
        }


        // The bottom-right group follows the same steps.
        numParts = scalDll.KSSLGRMBRTH(scalLibPtr);

        if (numParts > 0)
        {
            if (newLayer == null)
            {
                newLayer = corelPage.CreateLayer("SCAL.REGMARKS");
            }
            num++;

            long start = scalDll.KSSLGRMBRMP(scalLibPtr, ref cx, ref cy);
            if (start > 0)
            {
                Curve curve = app.CreateCurve(corelDoc);
                SubPath subPath = curve.CreateSubPath(cx / 96, pageHeight - cy / 96);
                subPath.AppendLineSegment(cx / 96, pageHeight - cy / 96, false);

                subPath.Closed = false;

                Corel.Interop.VGCore.Shape newCurve = newLayer.CreateCurve(curve);
                Outline outline = newCurve.Outline;
                Color color = app.CreateRGBColor(0, 0, 0);
                newCurve.Fill.ApplyNoFill();
                outline.Type = cdrOutlineType.cdrOutline;
                outline.Color = color;
                outline.PenWidth = lw / 25.4;
				outline.Width = lw / 25.4;
                newCurve.Name = "reg1_br";
            }
        }

        for (long r = 0; r < numParts; r++)
        {
            bool closed = false;

            long numPts = scalDll.KSSLGRMBRTT(scalLibPtr, r, ref closed);
            if (numPts > 0)
            {
                long index = 0;

                long type = scalDll.KSSLGRMBRP(scalLibPtr, r, index++, ref cx, ref cy);

                Curve curve = app.CreateCurve(corelDoc);
                SubPath subPath = curve.CreateSubPath(cx / 96, pageHeight - cy / 96);

                numPts--;
                while (numPts > 0)
                {
                    type = scalDll.KSSLGRMBRP(scalLibPtr, r, index++, ref cx, ref cy);

                    if (type != 2)
                    {
                        subPath.AppendLineSegment(cx / 96, pageHeight - cy / 96, false);

                        numPts--;

                    }
                    else
                    {
                        if (numPts < 3)
                        {
                            break;
                        }

                        px1 = cx;
                        py1 = cy;

                        type = scalDll.KSSLGRMBRP(scalLibPtr, r, index++, ref cx1, ref cy1);
                        type = scalDll.KSSLGRMBRP(scalLibPtr, r, index++, ref cx, ref cy);

                        subPath.AppendCurveSegment2(cx / 96, pageHeight - cy / 96, px1 / 96, pageHeight - py1 / 96, cx1 / 96, pageHeight - cy1 / 96, false);

                        numPts -= 3;
                    }

                }

                subPath.Closed = closed;

                Corel.Interop.VGCore.Shape newCurve = newLayer.CreateCurve(curve);
                if (closed)
                {
                    Color color = app.CreateRGBColor(0, 0, 0);
                    newCurve.Fill.ApplyUniformFill(color);
                    newCurve.Outline.Type = cdrOutlineType.cdrNoOutline;
                }
                else
                {
                    Color color = app.CreateRGBColor(0, 0, 0);
                    newCurve.Fill.ApplyNoFill();
                    newCurve.Outline.Type = cdrOutlineType.cdrOutline;
                    newCurve.Outline.Color = color;
                    newCurve.Outline.PenWidth = lw / 25.4;
					newCurve.Outline.Width = lw / 25.4;
                }
                newCurve.Name = "reg_br";
            }
        }

        // X segments: each index ix is processed like a corner group, with ix passed to every
        // library call.
        long numSegX = scalDll.KSSLGRMSGXT(scalLibPtr);

        for (long ix = 0; ix < numSegX; ix++)
        {

            numParts = scalDll.KSSLGRMSGXTH(scalLibPtr, ix);

            if (numParts > 0)
            {
                if (newLayer == null)
                {
                    newLayer = corelPage.CreateLayer("SCAL.REGMARKS");
                }
                num++;

                long start = scalDll.KSSLGRMXSMP(scalLibPtr, ix, ref cx, ref cy);
                if (start > 0)
                {
                    Curve curve = app.CreateCurve(corelDoc);
                    SubPath subPath = curve.CreateSubPath(cx / 96, pageHeight - cy / 96);
                    subPath.AppendLineSegment(cx / 96, pageHeight - cy / 96, false);

                    subPath.Closed = false;

                    Corel.Interop.VGCore.Shape newCurve = newLayer.CreateCurve(curve);
                    Outline outline = newCurve.Outline;
                    Color color = app.CreateRGBColor(0, 0, 0);
                    newCurve.Fill.ApplyNoFill();
                    outline.Type = cdrOutlineType.cdrOutline;
                    outline.Color = color;
                    outline.PenWidth = lw /25.4;
					outline.Width = lw / 25.4;

					string segName;

					// Example: ix = 0 and x = 1.5 give "reg1_segx_1_1.500". x comes from KSSLGRMS
					// and is the same for every segment.
					segName = string.Format("reg1_segx_{0}_{1:0.000}",ix+1, x);

					newCurve.Name = segName;
                }
            }


            for (long r = 0; r < numParts; r++)
            {
                bool closed = false;

                long numPts = scalDll.KSSLGRMSGXTT(scalLibPtr, ix, r, ref closed);

                if (numPts > 0)
                {
                    long index = 0;

                    long type = scalDll.KSSLGRMSGXP(scalLibPtr, ix, r, index++, ref cx, ref cy);

                    Curve curve = app.CreateCurve(corelDoc);
                    SubPath subPath = curve.CreateSubPath(cx / 96, pageHeight - cy / 96);

                    numPts--;
                    while (numPts > 0)
                    {
                        type = scalDll.KSSLGRMSGXP(scalLibPtr, ix, r, index++, ref cx, ref cy);

                        if (type != 2)
                        {
                            subPath.AppendLineSegment(cx / 96, pageHeight - cy / 96, false);

                            numPts--;

                        }
                        else
                        {
                            if (numPts < 3)
                            {
                                break;
                            }

                            px1 = cx;
                            py1 = cy;

                            type = scalDll.KSSLGRMSGXP(scalLibPtr, ix, r, index++, ref cx1, ref cy1);
                            type = scalDll.KSSLGRMSGXP(scalLibPtr, ix, r, index++, ref cx, ref cy);

                            subPath.AppendCurveSegment2(cx / 96, pageHeight - cy / 96, px1 / 96, pageHeight - py1 / 96, cx1 / 96, pageHeight - cy1 / 96, false);

                            numPts -= 3;
                        }

                    }

                    subPath.Closed = closed;

                    Corel.Interop.VGCore.Shape newCurve = newLayer.CreateCurve(curve);
                    if (closed)
                    {
                        Color color = app.CreateRGBColor(0, 0, 0);
                        newCurve.Fill.ApplyUniformFill(color);
                        newCurve.Outline.Type = cdrOutlineType.cdrNoOutline;
                    }
                    else
                    {
                        Color color = app.CreateRGBColor(0, 0, 0);
                        newCurve.Fill.ApplyNoFill();
                        newCurve.Outline.Type = cdrOutlineType.cdrOutline;
                        newCurve.Outline.Color = color;
                        newCurve.Outline.PenWidth = lw / 25.4;
						newCurve.Outline.Width = lw / 25.4;
                    }
                    // Example: ix = 1 and r = 0 give "reg_segx_2_1".
                    newCurve.Name = "reg_segx_" + (ix + 1) + "_" + (r + 1);
                }
            }
        }


        // Y segments follow the X pattern, keyed by iy.
        long numSegY = scalDll.KSSLGRMSGYT(scalLibPtr);
        for (long iy = 0; iy < numSegY; iy++)
        {

            numParts = scalDll.KSSLGRMSGYTH(scalLibPtr, iy);

            if (numParts > 0)
            {
                if (newLayer == null)
                {
                    newLayer = corelPage.CreateLayer("SCAL.REGMARKS");
                }
                num++;

                long start = scalDll.KSSLGRMYSMP(scalLibPtr, iy, ref cx, ref cy);
                if (start > 0)
                {
                    Curve curve = app.CreateCurve(corelDoc);
                    SubPath subPath = curve.CreateSubPath(cx / 96, pageHeight - cy / 96);
                    subPath.AppendLineSegment(cx / 96, pageHeight - cy / 96, false);

                    subPath.Closed = false;

                    Corel.Interop.VGCore.Shape newCurve = newLayer.CreateCurve(curve);
                    Outline outline = newCurve.Outline;
                    Color color = app.CreateRGBColor(0, 0, 0);
                    newCurve.Fill.ApplyNoFill();
                    outline.Type = cdrOutlineType.cdrOutline;
                    outline.Color = color;
                    outline.PenWidth = lw / 25.4;
					outline.Width = lw / 25.4;
					string segName;

					// Example: iy = 2 and y = 3.25 give "reg1_segy_3_3.250".
					segName = string.Format("reg1_segy_{0}_{1:0.000}",iy+1, y);

					newCurve.Name = segName;
                }
            }


            for (long r = 0; r < numParts; r++)
            {
                bool closed = false;

                long numPts = scalDll.KSSLGRMSGYTT(scalLibPtr, iy, r, ref closed);

                if (numPts > 0)
                {
                    long index = 0;

                    long type = scalDll.KSSLGRMSGYP(scalLibPtr, iy, r, index++, ref cx, ref cy);

                    Curve curve = app.CreateCurve(corelDoc);
                    SubPath subPath = curve.CreateSubPath(cx / 96, pageHeight - cy / 96);

                    numPts--;
                    while (numPts > 0)
                    {
                        type = scalDll.KSSLGRMSGYP(scalLibPtr, iy, r, index++, ref cx, ref cy);

                        if (type != 2)
                        {
                            subPath.AppendLineSegment(cx / 96, pageHeight - cy / 96, false);

                            numPts--;

                        }
                        else
                        {
                            if (numPts < 3)
                            {
                                break;
                            }

                            px1 = cx;
                            py1 = cy;

                            type = scalDll.KSSLGRMSGYP(scalLibPtr, iy, r, index++, ref cx1, ref cy1);
                            type = scalDll.KSSLGRMSGYP(scalLibPtr, iy, r, index++, ref cx, ref cy);

                            subPath.AppendCurveSegment2(cx / 96, pageHeight - cy / 96, px1 / 96, pageHeight - py1 / 96, cx1 / 96, pageHeight - cy1 / 96, false);

                            numPts -= 3;
                        }

                    }

                    subPath.Closed = closed;

                    Corel.Interop.VGCore.Shape newCurve = newLayer.CreateCurve(curve);
                    if (closed)
                    {
                        Color color = app.CreateRGBColor(0, 0, 0);
                        newCurve.Fill.ApplyUniformFill(color);
                        newCurve.Outline.Type = cdrOutlineType.cdrNoOutline;
                    }
                    else
                    {
                        Color color = app.CreateRGBColor(0, 0, 0);
                        newCurve.Fill.ApplyNoFill();
                        newCurve.Outline.Type = cdrOutlineType.cdrOutline;
                        newCurve.Outline.Color = color;
                        newCurve.Outline.PenWidth = lw / 25.4;
						newCurve.Outline.Width = lw / 25.4;
                    }
                    newCurve.Name = "reg_segy_" + (iy + 1) + "_" + (r + 1);
                }
            }
        }


        if (num == 0)
		{
			return false;
		}

		// Locks the layer so the marks can't be edited. DeleteArtwork, HideArtwork and NativeWeld
		// skip this layer by name, while ExtractArtwork reads it with makepathflag 1.
		if (newLayer != null)
        {
            newLayer.Editable = false;
        }

		return true;
	}


	/// <summary>
	/// Sends one curve to the library. Optional KSSLMPBCP comes first for multi-subpath curves,
	/// then KSSLMPB. Next come the fill colour, outline colour and shape name, then a move per
	/// subpath and a line or curve per segment. KSSLMPE closes the path, plus KSSLMPECP if it was
	/// opened. Coordinates are multiplied by 72 and flipped against m_PageHeight. An exception
	/// while reading colours shows a message box and returns false before any point is sent.
	/// </summary>
	private bool ExtractCurves(SCALDLL scalDll, System.IntPtr scalLibPtr, Corel.Interop.VGCore.Shape shape, Corel.Interop.VGCore.Curve c, long makepathflag)
	{
		if(m_SCALDebugLog != null)
		{
			m_SCALDebugLog.LogMessage("ExtractCrv");
		}

		int subPathCount  = c.SubPaths.Count;

		// Remembers that KSSLMPBCP was called, so the matching KSSLMPECP is issued after KSSLMPE.
		bool hasComplexPath = false;

		if (subPathCount > 1)
		{
			hasComplexPath = true;

			if (m_SCALDebugLog != null)
			{
				m_SCALDebugLog.LogMessage("MPBCP");
			}

			scalDll.KSSLMPBCP(scalLibPtr);
		}

		
		if(m_SCALDebugLog != null)
		{
			m_SCALDebugLog.LogMessage("MPB");
		}

		scalDll.KSSLMPB(scalLibPtr, makepathflag, System.IntPtr.Zero); /* begin makepath */

		try
		{
			bool hasFill;
			double fillR, fillG, fillB;
		
			// Every fill type except no-fill counts as filled, and the colour below is always read
			// from UniformColor.
			hasFill = !(shape.Fill.Type == cdrFillType.cdrNoFill);
			fillR = fillG = fillB = 0.0;

			if (hasFill)
			{
				// Works on a copy, so the ConvertToRGB call below leaves the shape's own fill
				// colour alone.
				Color fillColor = shape.Fill.UniformColor.GetCopy();
		
				if (fillColor.IsCMYK)
				{
					double cmyk_c, cmyk_m, cmyk_y, cmyk_k;

					cmyk_c = cmyk_m = cmyk_y = cmyk_k = 0.0;

					// CMYK components on a 0 to 100 scale become 0 to 1; for example, 40 becomes
					// 0.4.
					cmyk_c = fillColor.CMYKCyan/100.0;
					cmyk_m = fillColor.CMYKMagenta/100.0;
					cmyk_y = fillColor.CMYKYellow/100.0;
					cmyk_k = fillColor.CMYKBlack/100.0; 

					if (m_SCALDebugLog != null)
					{
						m_SCALDebugLog.LogMessage("FCC");
					}
					scalDll.KSSLSFCC(scalLibPtr, hasFill, cmyk_c, cmyk_m, cmyk_y, cmyk_k);
				}
				else
				{
					fillColor.ConvertToRGB();

					// RGB components on a 0 to 255 scale become 0 to 1; for example, 128 becomes
					// about 0.502.
					fillR = fillColor.RGBRed / 255.0;
					fillG = fillColor.RGBGreen / 255.0;
					fillB = fillColor.RGBBlue / 255.0;

					if (m_SCALDebugLog != null)
					{
						m_SCALDebugLog.LogMessage("FRC");
					}
	
					scalDll.KSSLSFRC(scalLibPtr, hasFill, fillR, fillG, fillB);
				}
			}
			else
			{
				if (m_SCALDebugLog != null)
				{
					m_SCALDebugLog.LogMessage("FRC NF");
				}

				// With no fill, the flag is false and all three components are zero.
				scalDll.KSSLSFRC(scalLibPtr, hasFill, fillR, fillG, fillB); 
			}


			bool hasOutline;
		
			hasOutline = !(shape.Outline.Type == cdrOutlineType.cdrNoOutline);

			if (hasOutline)
			{
				Color outlineColor = shape.Outline.Color.GetCopy();

				if (outlineColor.IsCMYK)
				{
					double cmyk_c, cmyk_m, cmyk_y, cmyk_k;

					cmyk_c = cmyk_m = cmyk_y = cmyk_k = 0.0;

					cmyk_c = outlineColor.CMYKCyan/100.0;
					cmyk_m = outlineColor.CMYKMagenta/100.0;
					cmyk_y = outlineColor.CMYKYellow/100.0;
					cmyk_k = outlineColor.CMYKBlack/100.0; 

					if (m_SCALDebugLog != null)
					{
						m_SCALDebugLog.LogMessage("SMC ST");
					}

					scalDll.KSSLSSMC(scalLibPtr, hasOutline, cmyk_c, cmyk_m, cmyk_y, cmyk_k);
				}
				else
				{
					double rgb_r, rgb_g, rgb_b;

					rgb_r = rgb_g = rgb_b = 0.0;


					outlineColor.ConvertToRGB();

					rgb_r = outlineColor.RGBRed / 255.0;
					rgb_g = outlineColor.RGBGreen / 255.0;
					rgb_b = outlineColor.RGBBlue / 255.0;

					if (m_SCALDebugLog != null)
					{
						m_SCALDebugLog.LogMessage("SRC ST");
					}

					scalDll.KSSLSSRC(scalLibPtr, hasOutline, rgb_r, rgb_g, rgb_b);
				}
			}
			else
			{
				if (m_SCALDebugLog != null)
				{
					m_SCALDebugLog.LogMessage("SRC NS");
				}

				// With no outline, the fill's RGB values are passed. They are zero unless the fill
				// was RGB: a red fill sends (false, 1, 0, 0).
				scalDll.KSSLSSRC(scalLibPtr, hasOutline, fillR, fillG, fillB); 
			}

			if (m_SCALDebugLog != null)
			{
				m_SCALDebugLog.LogMessage("SLN");
			}

			scalDll.KSSLSLN(scalLibPtr, shape.Name);

		
		}
		catch (Exception ex)
		{
			if (m_SCALDebugLog != null)
			{
				m_SCALDebugLog.LogMessage("Err: " + ex.Message);
			}
			System.Windows.MessageBox.Show(ex.Message);
			return false;
		}


		double cx = 0.0, cy = 0.0, cx1 = 0.0, cy1 = 0.0, cx2 = 0.0, cy2 = 0.0;

		int	subPathId;

		// -1 matches no subpath index, so the first segment always begins with a move.
		subPathId = -1;

		foreach (Segment segment in c.Segments)
		{
			// A change of subpath index emits a move to that segment's start node. Example:
			// m_PageHeight = 11 and a node at (2, 3) send (144, 576).
			if (segment.SubPathIndex != subPathId)
			{

				cx = segment.StartNode.PositionX * 72.0;
				cy = (m_PageHeight - segment.StartNode.PositionY) * 72.0;

				if (m_SCALDebugLog != null)
				{
					m_SCALDebugLog.LogMessage("MPV");
				}

				scalDll.KSSLMPV(scalLibPtr, cx, cy);

				subPathId = segment.SubPathIndex;
			}

			// A line needs only its end node, because the library already holds the previous
			// point.
			if (segment.Type == cdrSegmentType.cdrLineSegment)
			{
				cx = segment.EndNode.PositionX * 72.0;
				cy = (m_PageHeight - segment.EndNode.PositionY) * 72.0;

				if(m_SCALDebugLog != null)
				{
					m_SCALDebugLog.LogMessage("MPL");
				}

				scalDll.KSSLMPL(scalLibPtr, cx, cy);

			}
			else if (segment.Type == cdrSegmentType.cdrCurveSegment)
			{
				// Both control points and the end node go through the same scale-and-flip. Segment
				// types other than line and curve send nothing after the move.
				cx1 = segment.StartingControlPointX * 72.0;
				cy1 = (m_PageHeight - segment.StartingControlPointY) * 72.0;

				cx2 = segment.EndingControlPointX * 72.0;
				cy2 = (m_PageHeight - segment.EndingControlPointY) * 72.0;

				cx = segment.EndNode.PositionX * 72.0;
				cy = (m_PageHeight - segment.EndNode.PositionY) * 72.0;

				if (m_SCALDebugLog != null)
				{
					m_SCALDebugLog.LogMessage("MPZ");
				}

				scalDll.KSSLMPZ(scalLibPtr, cx1, cy1, cx2, cy2, cx, cy);
			}
		}

		if (m_SCALDebugLog != null)
		{
			m_SCALDebugLog.LogMessage("MPE");
		}

		// c.Closed is one flag for the whole curve and is passed once for all of its subpaths.
		scalDll.KSSLMPE(scalLibPtr, c.Closed, makepathflag);

		if (hasComplexPath)
		{
			if (m_SCALDebugLog != null)
			{
				m_SCALDebugLog.LogMessage("MPECP");
			}

			scalDll.KSSLMPECP(scalLibPtr);
		}

		if(m_SCALDebugLog != null)
		{
			m_SCALDebugLog.LogMessage("ExtractCrv Done");
		}

		return true;
	}

	/// <summary>
	/// Text is sent as outlines: a duplicate at zero offset is converted to curves and sent through
	/// ExtractShapeCurves, which handles either a curve or a group result. The duplicate is then
	/// deleted so the document ends as it began.
	/// </summary>
	private bool ExtractTextCurves(SCALDLL scalDll, System.IntPtr scalLibPtr, Corel.Interop.VGCore.Shape shape, long makepathflag)
	{
		if (m_SCALDebugLog != null)
		{
			m_SCALDebugLog.LogMessage("ExtractTxt");
		}

		Shape s = shape.Duplicate(0, 0);
		s.ConvertToCurves();

		bool result = ExtractShapeCurves(scalDll, scalLibPtr, s, makepathflag);

		s.Delete();
		


		if (m_SCALDebugLog != null)
		{
			m_SCALDebugLog.LogMessage("ExtractTxt Done");
		}
		return result;
	}

	/// <summary>
	/// Sends a grayscale copy of a bitmap shape to the library as a PNG file plus a placement box.
	/// It duplicates the shape, converts the copy at resolution 72, saves it to the temp folder and
	/// deletes the converted shape before calling KSSLMIGFF.
	/// </summary>
	private bool ExtractBitmap(SCALDLL scalDll, System.IntPtr scalLibPtr, Corel.Interop.VGCore.Shape shape)
	{
		if (m_SCALDebugLog != null)
		{
			m_SCALDebugLog.LogMessage("ExtractBmp");
		}

		Shape s = shape.Duplicate(0, 0);

		Corel.Interop.VGCore.Shape convertedBitmap = s.ConvertToBitmapEx(cdrImageType.cdrGrayscaleImage, /*transparentBackground*/false, /*anti-alias*/false, 72, cdrAntiAliasingType.cdrNormalAntiAliasing, /*maintain_layers*/true, /*watermark*/false, 95);

		double x, y, w, h;

		// Corel reports y as the box's lower edge, so y2 below gives the distance from the page
		// top to the top edge. Example: page height 11, y = 2 and h = 3 give y2 = 6.
		convertedBitmap.GetBoundingBox(out x, out y, out w, out h, false);

		m_BitmapCounter++;

		string path = System.IO.Path.GetTempPath();

		// GetTempPath ends with a separator, so plain concatenation yields a full path such as
		// <temp>corel3.png.
		path = path + string.Format("corel{0}.png", m_BitmapCounter);

		// SaveAs returns a filter, and the file exists only after Finish.
		ExportFilter exportFilterPNG = convertedBitmap.Bitmap.SaveAs(path, cdrFilter.cdrPNG, cdrCompressionType.cdrCompressionNone);
		exportFilterPNG.Finish();

		ResourceItem.Transform transform;
			
		transform.d11 = convertedBitmap.TransformationMatrix.d11;
		transform.d12 = convertedBitmap.TransformationMatrix.d12;
		transform.d21 = convertedBitmap.TransformationMatrix.d21;
		transform.d22 = convertedBitmap.TransformationMatrix.d22;
		transform.xOffset = convertedBitmap.TransformationMatrix.TranslationX;
		transform.yOffset = convertedBitmap.TransformationMatrix.TranslationY;
		convertedBitmap.Delete();

		double y2 = m_PageHeight - y - h;
		if (m_SCALDebugLog != null)
		{
			m_SCALDebugLog.LogMessage("MIGFF");
		}

		// The library receives the file path and the box scaled by 72; this method does not delete
		// the file afterwards.
		scalDll.KSSLMIGFF(scalLibPtr, x * 72.0, y2 * 72.0, w * 72.0, h * 72.0, path);

		if (m_SCALDebugLog != null)
		{
			m_SCALDebugLog.LogMessage("ExtractBmp Done");
		}

		return true;
	}




	/// <summary>
	/// Routes one shape by type and returns true if anything was sent. Hidden shapes are skipped
	/// while the visibility property is usable, and unselected shapes are skipped in selection
	/// mode. Groups recurse over their children; ellipses, polygons and rectangles are sent through
	/// DisplayCurve. Any other type returns false.
	/// </summary>
	private bool ExtractShapeCurves(SCALDLL scalDll, System.IntPtr scalLibPtr, Corel.Interop.VGCore.Shape shape, long makepathflag)
	{
		if (m_SCALDebugLog != null)
		{
			m_SCALDebugLog.LogMessage("ExtactShCrv");
		}

		if (m_bCorelHasShapeVisibleProperty)
		{
			if (shape.Visible == false)
			{
				return false;
			}
		}

		if (m_bUseSelection && shape.Selected == false)  
		{
			return false;
		}

		if (shape.Type == cdrShapeType.cdrTextShape)
		{
			return ExtractTextCurves(scalDll, scalLibPtr, shape, makepathflag);
		}
		else if (shape.Type == cdrShapeType.cdrCurveShape)
		{
			return ExtractCurves(scalDll, scalLibPtr, shape, shape.Curve, makepathflag);
		}
		else if (shape.Type == cdrShapeType.cdrGroupShape)
		{
			int numSubShapes = 0;
			bool subGrp = false;

			// Groups are wrapped in KSSLBGR and KSSLEGR under their own name, except one named
			// SCAL.REGMARKS.
			if (!shape.Name.Equals("SCAL.REGMARKS"))
			{
				subGrp = true;
				scalDll.KSSLBGR(scalLibPtr, shape.Name);
			}

			
			foreach (Corel.Interop.VGCore.Shape subShape in shape.Shapes)
			{
				if (ExtractShapeCurves(scalDll, scalLibPtr, subShape, makepathflag))
					numSubShapes++;
			}

			if (subGrp)
			{
				scalDll.KSSLEGR(scalLibPtr);
			}

			// KSSLEGR has already run even if no child was sent; the result reports whether any
			// child was.
			return (numSubShapes > 0);

		}
		else if (shape.Type == cdrShapeType.cdrEllipseShape
			|| shape.Type == cdrShapeType.cdrPolygonShape
			|| shape.Type == cdrShapeType.cdrRectangleShape)
		{
			return ExtractCurves(scalDll, scalLibPtr, shape, shape.DisplayCurve, makepathflag);
		}
		else if (shape.Type == cdrShapeType.cdrBitmapShape)
		{
			return ExtractBitmap(scalDll, scalLibPtr, shape);
		}

		return false;
	}

	/// <summary>
	/// Deletes shapes on every non-special layer except SCAL.REGMARKS, or only selected ones in
	/// selection mode. Hidden shapes are kept unless the visibility property is turned off, in
	/// which case they are deleted too.
	/// </summary>
	public bool DeleteArtwork(Application app)
	{
		Document corelDoc = app.ActiveDocument;

		if (corelDoc == null)
		{
			m_LastError = CDE_ERROR.kERROR_NO_DOC;
			return false;
		}

		Page corelPage = app.ActivePage;
		if(corelPage==null)
		{
			m_LastError = CDE_ERROR.kERROR_NO_PAGE;
			return false;
		}

		foreach (Corel.Interop.VGCore.Layer layer in corelPage.AllLayers)
		{
			if (!layer.IsSpecialLayer && !layer.Name.Equals("SCAL.REGMARKS"))
			{
				foreach (Corel.Interop.VGCore.Shape shape in layer.Shapes)
				{
					if (m_bCorelHasShapeVisibleProperty)
					{
						if (shape.Visible == false)
						{
							continue;
						}
					}

					if (m_bUseSelection)
					{
						if (shape.Selected == true)  
						{
							shape.Delete();
						}
					}
					else
					{
						shape.Delete();
					}
				}
			}
		}

		return true;
	}

	/// <summary>
	/// Hides shapes the same way DeleteArtwork would delete them. When the visibility property is
	/// turned off it changes nothing but still returns true.
	/// </summary>
	public bool HideArtwork(Application app)
	{
		Document corelDoc = app.ActiveDocument;

		if (corelDoc == null)
		{
			m_LastError = CDE_ERROR.kERROR_NO_DOC;
			return false;
		}

		Page corelPage = app.ActivePage;
		if(corelPage==null)
		{
			m_LastError = CDE_ERROR.kERROR_NO_PAGE;
			return false;
		}

		foreach (Corel.Interop.VGCore.Layer layer in corelPage.AllLayers)
		{
			if (!layer.IsSpecialLayer && !layer.Name.Equals("SCAL.REGMARKS"))
			{
				foreach (Corel.Interop.VGCore.Shape shape in layer.Shapes)
				{
					if (m_bCorelHasShapeVisibleProperty == false)
						continue;

					if (shape.Visible == false)
						continue;

					if (m_bUseSelection)
					{
						if (shape.Selected == true)
						{
							shape.Visible = false;
						}
					}
					else
					{
						shape.Visible = false;
					}
				}
			}
		}

		return true;
	}

	public bool ExtractArtwork(Application app, SCALDLL scalDll, System.IntPtr scalLibPtr)
	{
		if(m_SCALDebugLog != null)
		{
			m_SCALDebugLog.LogMessage("Extract: " +m_CorelVersionMajor +"," +m_CorelVersionMinor);
		}

		// Read first, so the flag is settled before any shape is tested for visibility in this
		// call.
		m_CorelVersionMajor = app.VersionMajor;
		m_CorelVersionMinor = app.VersionMinor;

		if ((m_CorelVersionMajor == 17)
			&& (m_CorelVersionMinor < 4))
		{
			m_bCorelHasShapeVisibleProperty = false;
		}

		Document corelDoc = app.ActiveDocument;

		if (corelDoc == null)
		{
			m_LastError = CDE_ERROR.kERROR_NO_DOC;
			return false;
		}
		

		if(m_SCALDebugLog != null)
		{
			m_SCALDebugLog.LogMessage("GotDoc");
		}
		Page corelPage = app.ActivePage;
		if(corelPage==null)
		{
			m_LastError = CDE_ERROR.kERROR_NO_PAGE;
			return false;
		}

		if(m_SCALDebugLog != null)
		{
			m_SCALDebugLog.LogMessage("GotPage");
		}

		// Reset so the flag reflects only the layers met in this pass.
		m_bHasRegMarks = false;

		m_DocName = corelDoc.Name;

		if(m_SCALDebugLog != null)
		{
			m_SCALDebugLog.LogMessage("BPE");
		}
 
		scalDll.KSSLBPE(scalLibPtr); /* begin extract */

		if(m_SCALDebugLog != null)
		{
			m_SCALDebugLog.LogMessage("DSO");
		}

		// Orientation is sent before the size.
		scalDll.KSSLSDO(scalLibPtr, m_MatOrientation);

		if(m_SCALDebugLog != null)
		{
			m_SCALDebugLog.LogMessage("SDN");
		}

		scalDll.KSSLSDN(scalLibPtr, corelDoc.Name); /* set document name */

		double pageWidth = corelPage.SizeWidth;
		double pageHeight = corelPage.SizeHeight;


		// Orientation 0 swaps the sides. Example: an 8.5 by 11 page sends 792 wide by 612 high.
		if (m_MatOrientation == 0)
		{
			pageWidth = corelPage.SizeHeight;
			pageHeight = corelPage.SizeWidth;
		}

		if (m_SCALDebugLog != null)
		{
			m_SCALDebugLog.LogMessage("SDS: " + pageWidth + "," + pageHeight);
		}

		if (scalDll.KSSLSDS(scalLibPtr, pageWidth * 72.0, pageHeight * 72.0) == false) /* set document size */
		{
			// The extract begun above is ended even on failure, so the library isn't left in an
			// open extract.
			scalDll.KSSLEPE(scalLibPtr); /* end extract with failure */
			m_LastError = CDE_ERROR.kERROR_DOC_SIZE_INVALID;
			return false;
		}

		// Stored without the orientation swap, so y flipping always uses the page's real height.
		m_PageWidth = corelPage.SizeWidth;
		m_PageHeight = corelPage.SizeHeight;

		int numShapes = 0;	

		foreach(Corel.Interop.VGCore.Layer layer in corelPage.AllLayers)
		{
			if (!layer.IsSpecialLayer)
			{
				// SCAL.REGMARKS shapes are sent with makepathflag 1 and no grouping. The five
				// named SCAL layers are wrapped in a group under the layer's name. Every other
				// layer is sent with flag 0 and no group.
				bool grp_layer = false;
				long makepathflag = 0;
				if (layer.Name.Equals("SCAL.REGMARKS"))
				{
					m_bHasRegMarks = true;
 					makepathflag = 0x01;
				}
				else if (
					layer.Name.Equals("SCAL.DRAW") ||
					layer.Name.Equals("SCAL.CUTONLY") ||
					layer.Name.Equals("SCAL.SCORE") ||
					layer.Name.Equals("SCAL.PRINTONLY") ||
					layer.Name.Equals("SCAL.COLORLAYERKEY")
					)
				{
					grp_layer = true;
					scalDll.KSSLBGR(scalLibPtr, layer.Name); 
				}

				foreach (Corel.Interop.VGCore.Shape shape in layer.Shapes)
				{
					// Counts only top-level shapes that sent something; hidden or unselected ones
					// add nothing.
					if (ExtractShapeCurves(scalDll, scalLibPtr, shape, makepathflag))
						numShapes++;
				}

				if (grp_layer)
				{
					scalDll.KSSLEGR(scalLibPtr); 
				}
			}

		}

				

		if(m_SCALDebugLog != null)
		{
			m_SCALDebugLog.LogMessage("MPA");
		}

		scalDll.KSSLMPA(scalLibPtr); /* finish any open makepath */

		if(m_SCALDebugLog != null)
		{
			m_SCALDebugLog.LogMessage("EPE");
		}

		scalDll.KSSLEPE(scalLibPtr); /* end extract  */


		// KSSLEPE has already run, so returning here leaves no extract open.
		if (numShapes == 0)
		{
			if(m_SCALDebugLog != null)
			{
				m_SCALDebugLog.LogMessage("No Shapes");
			}

			m_LastError = CDE_ERROR.kERROR_NO_SHAPES;
			return false;
		}

		if(m_SCALDebugLog != null)
		{
			m_SCALDebugLog.LogMessage("Done");
		}

		return true;
	}

	/// <summary>
	/// Passes path and flags straight to KSSLWPF, after whatever earlier calls have loaded into the
	/// library. Its result is discarded, so a failure is not reported here.
	/// </summary>
	public void WriteProjectFile(Application app, SCALDLL scalDll, System.IntPtr scalLibPtr, string path, long flags)
	{
		if(m_SCALDebugLog != null)
		{
			m_SCALDebugLog.LogMessage("WriteProj: " + path);
		}
		scalDll.KSSLWPF(scalLibPtr, path, flags);
	}


	/// <summary>
	/// Extracts the artwork, runs KSSLLWLD, then deletes or hides the originals as the preference
	/// says, then draws the library's result with DrawTempObjects and layerFlags 0. The originals
	/// go first because drawing first would put the new shapes on a layer that DeleteArtwork also
	/// clears. Results after the extraction are ignored, so the method returns true once extraction
	/// succeeds.
	/// </summary>
	public bool Weld(Application app, SCALDLL scalDll, System.IntPtr scalLibPtr, SCALPrefs scalPrefs)
	{
		if (ExtractArtwork(app, scalDll, scalLibPtr) == false)
		{
			return false;
		}
		
		Document corelDoc = app.ActiveDocument;

		if (corelDoc == null)
		{
			m_LastError = CDE_ERROR.kERROR_NO_DOC;
			return false;
		}

		Page corelPage = app.ActivePage;
		if(corelPage==null)
		{
			m_LastError = CDE_ERROR.kERROR_NO_PAGE;
			return false;
		}

		scalDll.KSSLLWLD(scalLibPtr);

		if (scalPrefs.m_WeldOption == SCALPrefs.WELD_OPTIONS.kWELD_DELETE)
		{
			DeleteArtwork(app);
					
		}
		else if (scalPrefs.m_WeldOption == SCALPrefs.WELD_OPTIONS.kWELD_HIDE)
		{
			HideArtwork(app);
		}

		DrawTempObjects(app, scalDll, scalLibPtr, 0);

		return true;

	}

    /// <summary>
    /// Welds every shape on non-special layers other than SCAL.REGMARKS inside Corel itself,
    /// without the library. Each shape is converted to curves regardless of visibility or selection
    /// and collected into a range, so the conversion stays even when there is nothing to weld.
    /// </summary>
    public bool NativeWeld(Application app, SCALDLL scalDll, System.IntPtr scalLibPtr)
    {
        Document corelDoc = app.ActiveDocument;

        if (corelDoc == null)
        {
            m_LastError = CDE_ERROR.kERROR_NO_DOC;
            return false;
        }

        Page corelPage = app.ActivePage;
        if (corelPage == null)
        {
            m_LastError = CDE_ERROR.kERROR_NO_PAGE;
            return false;
        }

        m_DocName = corelDoc.Name;

        double pageWidth = corelPage.SizeWidth;
        double pageHeight = corelPage.SizeHeight;

        m_PageWidth = pageWidth;
        // Stored so later coordinate conversions use this page's height.
        m_PageHeight = pageHeight;

        int numShapes = 0;

        ShapeRange shapeRange = new ShapeRange();

        foreach (Corel.Interop.VGCore.Layer layer in corelPage.AllLayers)
        {
            if (!layer.IsSpecialLayer)
            {
                if (!layer.Name.Equals("SCAL.REGMARKS"))
                {
                    foreach (Corel.Interop.VGCore.Shape shape in layer.Shapes)
                    {

                        shape.ConvertToCurves();
                        numShapes++;

                        shapeRange.Add(shape);

                    }
                }
            }
        }


        int numShapesToWeld = shapeRange.Count;

        if (numShapesToWeld > 1)
        {
			// ShapeRange is indexed from 1. Shape 2 is welded with shape 1, then each later shape
			// with the running result. Example with 3 shapes: w = s2.Weld(s1), then w =
			// s3.Weld(w).
			Shape weldedShape = shapeRange[2].Weld(shapeRange[1], true, true);
            for (int xi = 3; xi <= numShapesToWeld; xi++)
            {
                System.Windows.MessageBox.Show("Weld" + xi);
                weldedShape = shapeRange[xi].Weld(weldedShape, true, false);
            }
        }

        // Checked only after the loop, so an empty page returns false here; a single shape welds
        // nothing but still returns true.
        if (numShapes == 0)
        {
            m_LastError = CDE_ERROR.kERROR_NO_SHAPES;
            return false;
        }

        return true;

    }


}
}
