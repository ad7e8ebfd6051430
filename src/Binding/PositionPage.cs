/*
 * Shows trading positions in a grid under a panel of three drop-down filters (profile, symbol,
 * account), with each cell coloured from user grid settings. Initialize must run first: it stores
 * the trade manager and the Positions collection, hands the collection to the base page, binds the
 * combos to the collection's filters and registers background and foreground colour callbacks per
 * column. The filter-loading and menu overrides use the fields Initialize sets, so calling them
 * earlier dereferences null. OnSizeChanged keeps the grid fitted to the page.
 */
using System;
using System.Windows.Forms;
using CustomControls;
using SimplesNet.GridUISettings;
using SimplesNet;
using ZendeDor.TradeManager.Binding.DataGridCustoms;
using ZendeDor.TradeManager.Context_Menu;

namespace ZendeDor.TradeManager.Binding
{
    /// <summary>
    /// Positions page in the main window
    /// </summary>
	public partial class PositionPage : BasePage
    {
        /// <summary>
        /// Set only in Initialize; CustomiseMenu reads its RawImpl to build the row context menu.
        /// </summary>
        private TradeManager m_tm;
		private Positions m_coll;

        /// <summary>
        /// Registry keyed by names such as "Profile" or "LongPosition". The colour callbacks index
        /// it each time they run, so they don't capture colours at Initialize time.
        /// </summary>
        protected override GridSettingsRegistry GridSettings { get { return SettingsInstance.OPTPosition_Grid; } }

		public PositionPage()
		{
			InitializeComponent();
        }

        /// <summary>
        /// Forwards to the collection's filter manager; paired with FinishLoadFilterValues around a
        /// reload of filter values.
        /// </summary>
        protected override void StartLoadFilterValues()
        {
            m_coll.FiltersManager.StartLoadFilterValues();
        }

        protected override void FinishLoadFilterValues()
        {
            m_coll.FiltersManager.FinishLoadFilterValues();
        }

        /// <summary>
        /// Builds the grid's body context menu for positions from the base page's menu, the grid
        /// and the trade manager's RawImpl, so m_tm must already be set.
        /// </summary>
        protected override void CustomiseMenu()
        {
            ContextMenuBuilder.BuildForPosition(
                m_ctx_body_menu
                , Grid
                , m_tm.RawImpl
            );
        }

		/// <summary>
		/// Initializes the collection and databinding objects. Creates the colored columns in the grid.
		/// </summary>
		/// <param name="_tm"></param>
		public override void Initialize (TradeManager _tm)
		{
			m_tm = _tm;
			// The cast assumes the trade manager's Positions is the concrete Positions type; any
			// other implementation throws InvalidCastException here.
			m_coll = (Positions)_tm.Positions;
			// Set before the collection is passed to the base Initialize below, so the base sees
			// this setting from the start.
			m_coll.UseMapping = false;
			Initialize (m_coll, null);

            // Each combo is bound to one filter of the same collection, so choosing a value there
            // filters the grid rows.
            BindCombo2Filter(ProfileFilter, m_coll.ProfileFltr);
			BindCombo2Filter(AccountFilter, m_coll.AccountFltr);
			BindCombo2Filter(SymbolFilter, m_coll.SymbolFltr);

            //===============================
            // 'Profile' grid-column
            MakeColoredColumn(
                "Profile"
                , item => DrawingColorHelper.IntToColor(GridSettings["Profile"].Background
                    , AlphaType.Opaque
                    , ARGBScheme.ARGB)
                , item => DrawingColorHelper.IntToColor(GridSettings["Profile"].Foreground
                    , AlphaType.Opaque
                    , ARGBScheme.ARGB)
                );

            //===============================
            // 'Account' grid-column
			MakeColoredColumn(
                "Account"
                , item => DrawingColorHelper.IntToColor(GridSettings["Account"].Background
                    , AlphaType.Opaque
                    , ARGBScheme.ARGB)
                , item => DrawingColorHelper.IntToColor(GridSettings["Account"].Foreground
                    , AlphaType.Opaque
                    , ARGBScheme.ARGB)
            );

            //===============================
            // 'Symbol' grid-column
            MakeColoredColumn(
                "SymbolStr"
                , item => DrawingColorHelper.IntToColor(GridSettings["Instrument"].Background
                    , AlphaType.Opaque
                    , ARGBScheme.ARGB)
                , item => DrawingColorHelper.IntToColor(GridSettings["Instrument"].Foreground
                    , AlphaType.Opaque
                    , ARGBScheme.ARGB)
            );

            //===============================
            // 'Position' grid-column
            MakeColoredColumn(
                "PositionStr",
                    item =>
                    {
                        // Rows are cast to Position, so the grid must only hold Position items.
                        // Sign selects the settings key: 0 gives FlatPosition, negative gives
                        // ShortPosition, positive gives LongPosition; for example, Value -100
                        // takes ShortPosition.
                        Position _p = (Position)item;
                        if (_p.Value == 0)
                            return DrawingColorHelper.IntToColor(GridSettings["FlatPosition"].Background
                                , AlphaType.Opaque
                                , ARGBScheme.ARGB);
                        else if (_p.Value < 0)
                            return DrawingColorHelper.IntToColor(GridSettings["ShortPosition"].Background
                                , AlphaType.Opaque
                                , ARGBScheme.ARGB);
                        else
                            return DrawingColorHelper.IntToColor(GridSettings["LongPosition"].Background
                                , AlphaType.Opaque
                                , ARGBScheme.ARGB);
                    },
                    item =>
                    {
                        // Same sign test as the background callback, reading Foreground instead,
                        // so text and cell colours always come from the same settings entry.
                        Position _p = (Position)item;
                        if (_p.Value == 0)
                            return DrawingColorHelper.IntToColor(GridSettings["FlatPosition"].Foreground
                                , AlphaType.Opaque
                                , ARGBScheme.ARGB);
                        else if (_p.Value < 0)
                            return DrawingColorHelper.IntToColor(GridSettings["ShortPosition"].Foreground
                                , AlphaType.Opaque
                                , ARGBScheme.ARGB);
                        else
                            return DrawingColorHelper.IntToColor(GridSettings["LongPosition"].Foreground
                                , AlphaType.Opaque
                                , ARGBScheme.ARGB);
                    }
            );

            //===============================
            // 'Quantity' grid-column
            MakeColoredColumn(
                "Value"
                , item =>
                {
                    // Zero is handled first, so the "<= 0" branch only receives negative values.
                    // For example, Value 5 falls through to PositiveQuantity and Value -5 to
                    // NegativeQuantity.
                    Position _p = (Position)item;
                    if (_p.Value == 0)
                        return DrawingColorHelper.IntToColor(GridSettings["FlatQuantity"].Background
                            , AlphaType.Opaque
                            , ARGBScheme.ARGB);
                    else if (_p.Value <= 0)
                        return DrawingColorHelper.IntToColor(GridSettings["NegativeQuantity"].Background
                            , AlphaType.Opaque
                            , ARGBScheme.ARGB);
                    else
                        return DrawingColorHelper.IntToColor(GridSettings["PositiveQuantity"].Background
                            , AlphaType.Opaque
                            , ARGBScheme.ARGB);
                },
                item =>
                {
                    Position _p = (Position)item;
                    if (_p.Value == 0)
                        return DrawingColorHelper.IntToColor(GridSettings["FlatQuantity"].Foreground
                            , AlphaType.Opaque
                            , ARGBScheme.ARGB);
                    else if (_p.Value <= 0)
                        return DrawingColorHelper.IntToColor(GridSettings["NegativeQuantity"].Foreground
                            , AlphaType.Opaque
                            , ARGBScheme.ARGB);
                    else
                        return DrawingColorHelper.IntToColor(GridSettings["PositiveQuantity"].Foreground
                            , AlphaType.Opaque
                            , ARGBScheme.ARGB);
                }
            );

            //===============================
            // 'AvgPrice' grid-column
            MakeColoredColumn(
                "AvgPriceStr"
                , item =>
                    {
                        // Average price colour does not depend on the row; every cell uses the
                        // AveragePrice entry.
                        return DrawingColorHelper.IntToColor(GridSettings["AveragePrice"].Background
                            , AlphaType.Opaque
                            , ARGBScheme.ARGB);
                    }
                , item =>
                    {
                        return DrawingColorHelper.IntToColor(GridSettings["AveragePrice"].Foreground
                            , AlphaType.Opaque
                            , ARGBScheme.ARGB);
                    }
            );

            //===============================
            // 'OpenPL' grid-column
            MakeColoredColumn(
                "OpenPLStr",
                    item =>
                    {
                        // Any OpenPL that is neither zero nor greater than zero takes
                        // NegativeOpenPL. For example, -12.5 gives NegativeOpenPL and 40 gives
                        // PositiveOpenPL.
                        Position _p = (Position)item;
                        if (_p.OpenPL == 0)
                            return DrawingColorHelper.IntToColor(GridSettings["FlatOpenPL"].Background
                                , AlphaType.Opaque
                                , ARGBScheme.ARGB);
                        else if (!(_p.OpenPL > 0))
                            return DrawingColorHelper.IntToColor(GridSettings["NegativeOpenPL"].Background
                                , AlphaType.Opaque
                                , ARGBScheme.ARGB);
                        else
                            return DrawingColorHelper.IntToColor(GridSettings["PositiveOpenPL"].Background
                                , AlphaType.Opaque
                                , ARGBScheme.ARGB);
                    },
                item =>
                {
                    // Mirrors the background test above for the foreground colour, so both use the
                    // same key for a given row.
                    Position _p = (Position)item;
                    if (_p.OpenPL == 0)
                        return DrawingColorHelper.IntToColor(GridSettings["FlatOpenPL"].Foreground
                            , AlphaType.Opaque
                            , ARGBScheme.ARGB);
                    else if (!(_p.OpenPL > 0))
                        return DrawingColorHelper.IntToColor(GridSettings["NegativeOpenPL"].Foreground
                            , AlphaType.Opaque
                            , ARGBScheme.ARGB);
                    else
                        return DrawingColorHelper.IntToColor(GridSettings["PositiveOpenPL"].Foreground
                            , AlphaType.Opaque
                            , ARGBScheme.ARGB);
                }
            );

            // The names must match the column property names used above ("SymbolStr", not
            // "Symbol"). These three columns identify a row and stay in view while the other
            // columns scroll.
            FreezeColumns("Profile", "Account", "SymbolStr");
        }
        protected override void OnSizeChanged(EventArgs e)
        {
            // The grid gets the page width minus 6 and the height minus 35, each clamped to at
            // least 1 so the Size never goes to zero or below on a collapsed page. For example, a
            // 952x333 page gives a 946x298 grid.
            int _w = this.Size.Width - 6;
            if (_w < 1) _w = 1;

            int _h = this.Size.Height - 35;
            if (_h < 1) _h = 1;

            // The grid is resized before base.OnSizeChanged raises SizeChanged, so handlers of
            // that event already see the new grid size.
            this.Grid.Size = new System.Drawing.Size(_w, _h);

            base.OnSizeChanged(e);
        }

        protected override void Dispose(bool disposing)
        {
            // Only the designer's component container is disposed here; base.Dispose runs
            // afterwards for both disposing and finalizer calls.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
	}
}
