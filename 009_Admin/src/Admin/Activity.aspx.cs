/*
 * Charts client connection activity over a period, for gold-licensed admins, using ZedGraph.
 * ShowRep loads one session table (GUID, StartTime, StopTime) into dtData. In summary mode,
 * OnRenderSumma draws a single curve counting sessions per time bin. In per-client mode,
 * CreateGraph adds one chart row per client to tblData, and OnRenderGisto later draws each
 * client's sessions as bars. The igCntGraph counter is shared between the two steps: CreateGraph
 * advances it while building the charts, ShowRep resets it, and OnRenderGisto advances it again to
 * pick each chart's client, so charts must render in creation order.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using AjaxControlToolkit;
using TrafInsp;
using TIDataObjects;
using TIPortal;
using Resources;

using ZedGraph;
using ZedGraph.Web;
using System.Drawing;


public partial class Activity : BasePages.BasePage
{

#region Page processing

	protected override void OnLoad(EventArgs e)
	{
		Master.Page.Title = PageUI.GetCaption(Resources.tiportal.Form_ActiveText);
		// The gold-license check comes first, so a non-gold page shows the license message even to
		// an admin.
		if (!TI.IsGold())
		{
			PageUI.SetInfo(lblNoInfo, tiportal.Rep_GoldLicNeeded);
			divCntx.Visible = false;
			return;
		}
		else if (!TI.IsAdmin())
		{
			PageUI.PutNoInfo(lblNoInfo);
			divCntx.Visible = false;
			return;
		}
		
		// Postbacks return before the labels, the group list and base.OnLoad.
		if (IsPostBack) return;
		
		InitParams();			
		lblUserGroup.Text = tiportal.Form_GroupTitle + ":";
		lblUser.Text = tiportal.Rep_ClientText + ":";
		lblTypeRep.Text = Resources.tiportal.Form_ModeRepText + ":";
		
		GroupUI.FillddList(ddlUserGroup, GroupUI.GetGroupList(false));

		if (ddlUserGroup.Items.Count == 0)
		{
			PageUI.SetInfo(lblNoInfo, tiportal.Form_ErrorNoUsers);
		}

		base.OnLoad(e);
	}//OnLoad

	protected override void InitParams()
	{
		// Hides the data and resets group, client and report type to their first entries; report
		// type 0 is the summary tab.
		divData.Visible = false;
		if (ddlUserGroup.Items.Count > 0) 
			ddlUserGroup.SelectedIndex = 0;
		if (ddlUser.Items.Count > 0) 
			ddlUser.SelectedIndex = 0;
		ddlTypeRep.SelectedIndex = 0; 
		base.InitParams();
		
	}
	
	protected override void DoProfileComponent()
	{
		ProfileComponent(ddlUserGroup, ddlUserGroup.SelectedIndex);

		// The client list is filled from the restored group only on first load, before the client
		// index is restored against it.
		if (!IsPostBack)
		{
			GroupUI.FillddList(ddlUser, 
					GroupUI.GetUserList(ddlUserGroup.SelectedValue, false));
		}	
			
		ProfileComponent(ddlUser, ddlUser.SelectedIndex);
		ProfileComponent(ddlTypeRep, ddlTypeRep.SelectedIndex);

		ProfileComponent(Period.tbDateStart, Period.strDate1);
		ProfileComponent(Period.tbDateEnd, Period.strDate2);
	}
	
	protected override void btnReset_Click(object sender, System.EventArgs e)
	{
		InitParams();
		base.btnReset_Click(sender, e);
	}

	//***************************************
	protected ActivityDataObject CreateDataObject()
	{
		ActivityDataObject DO = new ActivityDataObject();
		DO.SetParameters(lblNoInfo, null, Period.strDate1, Period.strDate2);
		// The GUID list for the query is built from both dropdowns, so the data covers either one
		// client or the group.
		DO._strUList = SQLite.GetGuidList(ddlUserGroup, ddlUser);
		return DO;
	}//CreateDataObject
	
	//***************************************
	protected override void DoShowRep()
	{
		SaveProfile();
		ShowRep();
	}

	protected virtual void ShowRep()
	{
		Validate();
		if (IsValid)
		{
			dataObject = CreateDataObject();
			dtData = ((DataSet)dataObject.GetData()).Tables[0];
			
			// One client means a specific client is chosen, or the list has a single item.
			// Otherwise item 0 is skipped: with 5 items and index 0, iMaxCount is 4 and charts are
			// built for items 1 to 4.
			IsOneUser = ddlUser.SelectedIndex > 0
				 || ddlUser.Items.Count == 1;
			iMaxCount = IsOneUser ? 1 : ddlUser.Items.Count - 1;
			strObjName = ", " + (IsOneUser ?  tiportal.Rep_ClientText + ": " + ddlUser.SelectedItem.Text
				: tiportal.Form_GroupTitle + ": " + ddlUserGroup.SelectedItem.Text);
			strCapRep = PageUI.GetPeriod(Resources.tiportal.Form_ActiveText, Period.strDate1,
				Period.strDate2) + strObjName +
				(((ActivityDataObject)dataObject).dbType == APIDBType.MySQL ? ", " +  tiportal.Rep_ExtBaseText : "");
				
			Tabs1.ActiveTabIndex = ddlTypeRep.SelectedIndex;
			if (Tabs1.ActiveTabIndex == 1)
			{
				// Статистика подключения	
				ccCSD.Visible = false;
				// Each CreateGraph call replaces ccCSG, so the handler attached next goes onto the
				// chart just created.
				for (int j = 0; j < iMaxCount;  j++)
				{
					CreateGraph();
					ccCSG.RenderGraph += new ZedGraphWebControlEventHandler(OnRenderGisto);
				}

				// Reset so that OnRenderGisto counts the clients again from the first one when the
				// charts render.
				igCntGraph = 0;
				
				lblCapData.Text = strCapRep;
				
				if (dtData == null || dtData.Rows.Count == 0)
					 lblCapData.Text += ", " + tiportal.Rep_EmptyData ;
			}
			else
			{
				ccCSD.RenderGraph += new ZedGraphWebControlEventHandler(OnRenderSumma);
				ccCSD.Visible = true;
			}
			divData.Visible = true;
		}
		else
			divData.Visible = false;
	}

	/// <summary>
	/// Binary search over points sorted by X for an index whose X is in [dStart, dStop]. It stops
	/// when the midpoint repeats, and returns the last index when the midpoint reaches Count. For X
	/// values 0,1,2,3 and a target of 1.5, the midpoints are 2, 1, 2, and it returns 2, the first
	/// point at or after the target. For an empty list it returns -1.
	/// </summary>
	protected int GetIndex(PointPairList lstPnt, double dStart, double dStop)
	{
		int iFirst = 0;
		int iLast = lstPnt.Count;
		int iMiddle, iPrevMiddle = -1; 
		while (true)
		{
			iMiddle = (iFirst + iLast) / 2;
			if (iPrevMiddle == iMiddle)
				return iMiddle;
			else if (iMiddle == lstPnt.Count)
				return iMiddle - 1;
			double dX = lstPnt[iMiddle].X;
			if (dX < dStart)
				iFirst = iMiddle + 1;
			else if (dX >= dStop)
				iLast = iMiddle;
			iPrevMiddle = iMiddle;
				
			if ( dX >= dStart && dX <= dStop )
				break;
		}
		return iMiddle;
	}

	protected void OnRenderSumma(ZedGraphWeb zgw, Graphics g, MasterPane masterPane)
	{
		GraphPane myPane = masterPane[0];
		myPane.Title.Text = strCapRep;
		myPane.Border.IsVisible = false;
		myPane.IsFontsScaled = false;
		
		if (dtData != null && dtData.Rows.Count > 0)
		{
			PointPairList points = new PointPairList();
			double dCrWidth;
			
			double dCurDate = new XDate(DateTime.Now);
			myPane.XAxis.Type = AxisType.Date;
			myPane.XAxis.Scale.Min= new XDate(DateTime.Parse(Period.strDate1));
			myPane.XAxis.Scale.Max= new XDate(DateTime.Parse(Period.strDate2));
			
			// The bins run from the period start to the earlier of the period end and now, so no
			// bins are made for future time.
			double dxMax = (myPane.XAxis.Scale.Max < dCurDate ? myPane.XAxis.Scale.Max : dCurDate);
			double dCrWidth1 = dxMax - myPane.XAxis.Scale.Min;
			// Bin width in XDate day units depends on the span. For example, a 10-day span uses
			// 4.166...E-02 and gives 10 / 0.041667 = 240 bins; spans of 32 days or more use one
			// bin per day.
			if (dCrWidth1 < 8)
				dCrWidth = 6.944444444444444E-03;
			else if (dCrWidth1 < 32)
				dCrWidth = 4.166666666666667E-02;
			else
				dCrWidth = 1;
				
			int iCntAll = (int)(dCrWidth1 / dCrWidth);
			int iOut;

			for (iOut = 0; iOut < iCntAll; iOut++)
			{ 
					// Every bin starts at zero at Min plus i times the width, so points stay
					// sorted by X for GetIndex.
					points.Add(myPane.XAxis.Scale.Min + (iOut * dCrWidth), 0);
			}
			int iStart, iStop;
			DataRow[] rowSel = dtData.Select();
			double dStart, dStop;
			string curGUID; 
			string oldGUID = "";
			int iCountPoint = -1;
			int iDelitelTmp = 0;
			foreach (DataRow row in rowSel)
			{
				curGUID = (string)row["GUID"];
				DateTime dt1 = DateTime.Parse((string)row["StartTime"]);
				dStart = new XDate(dt1.ToLocalTime());
				dStop = new XDate(DateTime.Parse((string)row["StopTime"]).ToLocalTime());
				
				// Each session's start and stop are mapped to bins, and every bin from start to
				// stop is counted once.
				iStart = GetIndex(points, dStart, dStart);
				iStop = GetIndex(points, dStop, dStop);
				if (iStart < iStop )
				{
					for (iOut = iStart; iOut <= iStop; iOut++)
					{
						// For consecutive rows of the same GUID, the bin where the previous
						// session was counted last is not counted again, so back-to-back sessions
						// of one client add only 1 there. This only applies to adjacent rows,
						// because Select() keeps table order.
						if (curGUID != oldGUID ||
							iOut != iDelitelTmp)
						{
							points[iOut].Y += 1;
							iCountPoint = iOut;
						}
					}
				}
				else
				{
					// When start and stop fall in the same bin, or the stop bin comes first, only
					// the start bin is counted.
					iCountPoint = iStart;
					if (curGUID != oldGUID ||
						iCountPoint != iDelitelTmp)
					{
						points[iCountPoint].Y += 1;
					}
				}
				
				oldGUID = curGUID;
				iDelitelTmp = iCountPoint;				
			}
			
			myPane.AddCurve(null, points, Color.Blue, SymbolType.None);
		}
		else
		{
			myPane.Title.Text += ", " +  tiportal.Rep_EmptyData;
		}
		
		
		myPane.Chart.Fill = new Fill( Color.White, Color.LightSteelBlue, 270f );
		
		masterPane.AxisChange( g );
	}//OnRenderSumma
	
	/// <summary>
	/// Builds one table row holding the client's HTML-encoded name and a new chart. The last chart
	/// is 70 pixels high instead of 50, because only the last one shows the X scale, as set in
	/// OnRenderGisto.
	/// </summary>
	private void CreateGraph()
	{
		HtmlTableRow CsgRow = new HtmlTableRow();
		HtmlTableCell cell1 = new HtmlTableCell();
		Label lblTmp = new Label();
		// In group mode, igCntGraph + 1 skips item 0, matching the indexing used in OnRenderGisto.
		lblTmp.Text = HttpUtility.HtmlEncode(IsOneUser ? ddlUser.SelectedItem.Text : ddlUser.Items[igCntGraph + 1].Text);
		cell1.Align = "left";
		cell1.Controls.Add(lblTmp);
		CsgRow.Cells.Add(cell1);
	
		ccCSG = new ZedGraphWeb();
		ccCSG.ID = "ccCSG" + igCntGraph++;
		ccCSG.RenderMode = RenderModeType.ImageTag;
		ccCSG.Width = 1000;
		ccCSG.Height = igCntGraph == iMaxCount ? 70 : 50;
		
		cell1 = new HtmlTableCell();
		cell1.Controls.Add( ccCSG );
		cell1.Align = "left";
		
		CsgRow.Cells.Add(cell1);
		
		tblData.Rows.Add(CsgRow);
	}
	/// <summary>
	/// Adds a one-value bar without a label; with the Y base set in OnRenderGisto, the value is the
	/// X position where the bar ends.
	/// </summary>
	protected void AddBar(GraphPane Pane, System.Drawing.Color clr, double[] dX)
	{
		BarItem curve = Pane.AddBar(null, dX, null, clr);
		curve.Bar.Fill = new Fill(clr);
		curve.Bar.Border = new Border(false, Color.Black, 0);
	}
	protected void OnRenderGisto(ZedGraphWeb zgw, Graphics g, MasterPane masterPane)
	{
		GraphPane myPane = masterPane[0];
		
		myPane.Border.IsVisible = false;
		myPane.IsFontsScaled = false;
				
		if (dtData != null && dtData.Rows.Count > 0)
		{
			// The post-increment takes the next client in creation order; for a single client the
			// selected value is used and the counter stays at 0.
			string curGUID = (IsOneUser ? ddlUser.SelectedValue :
				ddlUser.Items[igCntGraph++ + 1].Value);
				
			DataRow[] rowSel = null; 
			rowSel = dtData.Select("GUID='" + curGUID + "'");
			
			Color clr = Color.White;
		
			myPane.XAxis.Type = AxisType.Date;
			myPane.XAxis.Scale.Min= new XDate(DateTime.Parse(Period.strDate1));
			myPane.XAxis.Scale.Max= new XDate(DateTime.Parse(Period.strDate2));
			
			myPane.XAxis.Color = Color.LightGray;
			
			myPane.YAxis.Type = AxisType.Text;
			myPane.YAxis.Scale.FontSpec.Size = 12f;
			myPane.YAxis.Color = Color.LightGray;
			
			myPane.BarSettings.Base = BarBase.Y;
			myPane.BarSettings.Type = BarType.Overlay;
			
			// The chart has one text Y row. The bars overlay there instead of stacking, so session
			// bars alternate between white and blue along the time axis.
			myPane.YAxis.Scale.IsReverse = true;
			
			double dCurDateStart = (double)myPane.XAxis.Scale.Min;
			double[] vals1 = new double[1];
			

			if (rowSel.Length > 0)
			{
				foreach (DataRow row in rowSel)
				{
					DateTime dt = DateTime.Parse((string)row["StartTime"]);
					double dNowStart = new XDate(dt.ToLocalTime());
					
					vals1[0] = dNowStart;
					
					// A white bar to a session's start is added only when that start is after the
					// previous session's stop, or after the axis minimum for the first row.
					if (vals1[0] > dCurDateStart)
					{
						double[] otr = new double[1];
						otr[0] = dNowStart;
						AddBar(myPane, clr, otr);
					}
					
					dt = DateTime.Parse((string)row["StopTime"]);
					dCurDateStart = new XDate(dt.ToLocalTime());
					
					vals1[0] = dCurDateStart;
					
					{
						double[] Gov = new double[1];
						Gov[0] = dCurDateStart;
						AddBar(myPane, Color.Blue, Gov);
					}
				}
				
				// After the last session, a white bar runs to the end of the axis; a client with
				// no sessions gets only this white bar.
				if (dCurDateStart < myPane.XAxis.Scale.Max)
				{
					double[] Otr = new double[1];
					Otr[0] = myPane.XAxis.Scale.Max;
					AddBar(myPane, clr, Otr);
				}
			}
			else
			{
				double[] Otr = new double[1];
				Otr[0] = myPane.XAxis.Scale.Max;
				AddBar(myPane, clr, Otr);
			}
		}
		// Only the last chart, or a lone chart, shows the X scale with its first and last labels
		// skipped; the others hide it.
		if (igCntGraph == iMaxCount || iMaxCount == 1)
		{
			myPane.XAxis.Scale.IsSkipFirstLabel = true;
			myPane.XAxis.Scale.IsSkipLastLabel = true;
			myPane.XAxis.Scale.IsVisible =  true;
		}
		else
		{
			myPane.XAxis.Scale.IsVisible =  false;
		}
		
		masterPane.AxisChange( g );
	}//OnRenderGisto
	// Выбор Группы клиентов
	public void ddlUserGroup_SelectedIndexChanged(object sender, EventArgs e)
	{
		GroupUI.FillddList(ddlUser, 
					GroupUI.GetUserList(ddlUserGroup.SelectedValue, false));
	
		// The old chart is hidden until the report is run for the newly selected group.
		divData.Visible = false;
	}
#endregion Page processing

	#region Members
	/// <summary>
	/// Holds the most recently created per-client chart. It is needed only while ShowRep attaches a
	/// render handler to each chart.
	/// </summary>
	private ZedGraphWeb ccCSG;
	private DataTable dtData;
	
	/// <summary>
	/// Counts charts during CreateGraph and again during rendering, with a reset to 0 between the
	/// two.
	/// </summary>
	private int igCntGraph;
	private bool IsOneUser;
	private int iMaxCount;
	private string strObjName; 
	private string strCapRep;
	#endregion Members

	protected void Tabs1_ActiveTabChanged(object sender, EventArgs e)
	{
		// Keeps ddlTypeRep in step with the chosen tab and re-runs ShowRep. The visibility lines
		// after ShowRep override what ShowRep set.
		switch (Tabs1.ActiveTab.ID)
		{
			   case "TabPanel1":
					lblCapData.Visible = false;
					ddlTypeRep.SelectedIndex = 0;
					ShowRep();
					ccCSD.Visible = true;
					break;
			   case "TabPanel2":
					ccCSD.Visible = false;
					ddlTypeRep.SelectedIndex = 1;
					ShowRep();
					lblCapData.Visible = true;
					break;
		}
		
	}
}
