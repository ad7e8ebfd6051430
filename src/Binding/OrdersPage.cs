/*
 * Shows the trade manager's orders in a grid with filter controls above it, and colours each grid
 * cell from the grid settings registry. Initialize must run before anything that reads m_coll or
 * m_tm. It stores the manager and its Orders collection and hands the collection to the base page
 * with a row comparer. Unless UseFilters was cleared first, it ties the profile, symbol, account,
 * state and date controls to the collection's filters. It then registers a background and a
 * foreground colour callback for each column. OrderStatesFilterThunk lets the state combo box,
 * which works in display strings, drive a filter that works in ETM_FilterOrdersStates values.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using ATCenterProxy.interop;
using ZendeDor.TradeManager.Binding.DataGridCustoms;
using ZendeDor.TradeManager.Context_Menu;
using SimplesNet;

namespace ZendeDor.TradeManager.Binding
{
	public partial class OrdersPage: BasePage
    {
        /// <summary>
        /// Orders collection taken from the trade manager in Initialize. It stays null until then,
        /// so StartLoadFilterValues, FinishLoadFilterValues and the UseMapping setter throw
        /// NullReferenceException if they run first.
        /// </summary>
        private Orders m_coll;
        /// <summary>
        /// Trade manager passed to Initialize. CustomiseMenu reads its RawImpl, so the menu can
        /// only be built after Initialize has run.
        /// </summary>
        private TradeManager m_tm;

        /// <summary>
        /// Builds the designer controls and turns filters on by default. A derived page that wants
        /// no filter binding must set UseFilters to false before calling Initialize, because
        /// Initialize is the only place that reads it.
        /// </summary>
        public OrdersPage()
        {
            // Must come first, because it creates the filter controls and Grid that Initialize
            // later binds and colours.
            InitializeComponent();
            this.UseFilters = true;
        }

        /// <summary>
        /// Passes the start of a filter value reload to the collection's filter manager. It is
        /// meant to be paired with FinishLoadFilterValues.
        /// </summary>
        protected override void StartLoadFilterValues()
        {
            m_coll.FiltersManager.StartLoadFilterValues();
        }

        /// <summary>
        /// Closes the reload started by StartLoadFilterValues, again through the collection's
        /// filter manager.
        /// </summary>
        protected override void FinishLoadFilterValues()
        {
            m_coll.FiltersManager.FinishLoadFilterValues();
        }

	    /// <summary>
	    /// Read only inside Initialize. Changing it after Initialize neither binds nor unbinds any
	    /// control.
	    /// </summary>
	    protected bool UseFilters { get; set; }

        /// <summary>
        /// Write-only pass-through to the collection's UseMapping flag, so it needs m_coll to be
        /// set first.
        /// </summary>
        protected bool UseMapping { set { m_coll.UseMapping = value; } }

        /// <summary>
        /// Fills the grid body context menu with order actions. The builder gets the menu, the grid
        /// and the manager's RawImpl, so m_tm must already be set.
        /// </summary>
        protected override void CustomiseMenu()
        {
            ContextMenuBuilder.BuildForOrder(m_ctx_body_menu, Grid, m_tm.RawImpl);
        }

        /// <summary>
        /// Wires the page to the manager's order collection and sets its sorting, filter bindings
        /// and cell colours. The cast to Orders throws InvalidCastException if _tm.Orders is some
        /// other implementation.
        /// </summary>
        public override void Initialize(TradeManager _tm)
		{
            m_tm = _tm;
		    m_coll = (Orders)_tm.Orders;
            // Sets mapping off on the collection before the collection is handed to the base
            // Initialize below.
            this.UseMapping = false;
            // Comparer given to the base page. Because false sorts before true, live orders
            // (IsDead false) come before dead ones. Within each group, comparing y to x puts the
            // newest Time first. Example: live A at 10:00, live B at 10:05 and dead C at 10:10
            // sort as B, A, C.
            Initialize(m_coll, (x, y) =>
                {
                    bool xdead = x.IsDead;
                    bool ydead = y.IsDead;
                    if (xdead != ydead)
                    {
                        return xdead.CompareTo(ydead);
                    }
                    return y.Time.CompareTo(x.Time);
                });

            // Filter controls are bound only when UseFilters is still true at this point.
            if (UseFilters)
            {
                // The two date pickers set the lower and upper ends of the collection's time
                // interval filter.
                BindDateTime2Filter(FromDTPicker, ToDTPicker, this.m_coll.IntervalFltr);
                // The states filter holds enum values while the combo box needs strings, so it is
                // wrapped in the thunk that translates both ways.
                BindCombo2Filter(State, new OrderStatesFilterThunk(m_coll.StatesFilter));
                BindCombo2Filter(ProfileFilter, m_coll.ProfileFltr);
                BindCombo2Filter(AccountFilter, m_coll.AccountFltr);
                BindCombo2Filter(SymbolFilter, m_coll.SymbolFltr);
            }

            // Each MakeColoredColumn call names a grid column and gives two callbacks that take a
            // row object: one for the background colour and one for the foreground colour. The
            // settings key often differs from the column name, as here, where GeneratedDT reads
            // the Generated entry. The lookup runs inside the lambda, so colours come from the
            // registry as it is when a callback runs, not when it is registered.
            this.MakeColoredColumn("GeneratedDT", obj => this.GridSettings["Generated"].Background.IntToColor(AlphaType.ConstantNonPremultiplied, ARGBScheme.NativeWPF),
                                    obj => this.GridSettings["Generated"].Foreground.IntToColor(AlphaType.ConstantNonPremultiplied, ARGBScheme.NativeWPF));

            // FinalDT shares one settings entry, FilledCanceled, whether the order ended filled or
            // cancelled.
            this.MakeColoredColumn("FinalDT", obj => this.GridSettings["FilledCanceled"].Background.IntToColor(AlphaType.ConstantNonPremultiplied, ARGBScheme.NativeWPF),
                                   obj => this.GridSettings["FilledCanceled"].Foreground.IntToColor(AlphaType.ConstantNonPremultiplied, ARGBScheme.NativeWPF));

            this.MakeColoredColumn("Account", obj => this.GridSettings["Account"].Background.IntToColor(AlphaType.ConstantNonPremultiplied, ARGBScheme.NativeWPF),
                                   obj => this.GridSettings["Account"].Foreground.IntToColor(AlphaType.ConstantNonPremultiplied, ARGBScheme.NativeWPF));

            this.MakeColoredColumn("Profile", obj => this.GridSettings["Profile"].Background.IntToColor(AlphaType.ConstantNonPremultiplied, ARGBScheme.NativeWPF),
                                   obj => this.GridSettings["Profile"].Foreground.IntToColor(AlphaType.ConstantNonPremultiplied, ARGBScheme.NativeWPF));

            // The symbol string column takes its colours from the Instrument entry.
            this.MakeColoredColumn("SymbolStr", obj => this.GridSettings["Instrument"].Background.IntToColor(AlphaType.ConstantNonPremultiplied, ARGBScheme.NativeWPF),
                                   obj => this.GridSettings["Instrument"].Foreground.IntToColor(AlphaType.ConstantNonPremultiplied, ARGBScheme.NativeWPF));

            this.MakeColoredColumn("Resolution", obj => this.GridSettings["Resolution"].Background.IntToColor(AlphaType.ConstantNonPremultiplied, ARGBScheme.NativeWPF),
                                   obj => this.GridSettings["Resolution"].Foreground.IntToColor(AlphaType.ConstantNonPremultiplied, ARGBScheme.NativeWPF));

            // The Name column reads the OrderName key, not Name.
            this.MakeColoredColumn("Name", obj => this.GridSettings["OrderName"].Background.IntToColor(AlphaType.ConstantNonPremultiplied, ARGBScheme.NativeWPF),
                                   obj => this.GridSettings["OrderName"].Foreground.IntToColor(AlphaType.ConstantNonPremultiplied, ARGBScheme.NativeWPF));

            this.MakeColoredColumn("StrategyName", obj => this.GridSettings["StrategyName"].Background.IntToColor(AlphaType.ConstantNonPremultiplied, ARGBScheme.NativeWPF),
                                   obj => this.GridSettings["StrategyName"].Foreground.IntToColor(AlphaType.ConstantNonPremultiplied, ARGBScheme.NativeWPF));

            this.MakeColoredColumn("Workspace", obj => this.GridSettings["Workspace"].Background.IntToColor(AlphaType.ConstantNonPremultiplied, ARGBScheme.NativeWPF),
                                   obj => this.GridSettings["Workspace"].Foreground.IntToColor(AlphaType.ConstantNonPremultiplied, ARGBScheme.NativeWPF));

            // Only ETM_OA_Buy gets the BuyAction colours. Every other action value gets the
            // SellAction colours.
            this.MakeColoredColumn("ActionStr", obj => ((Order)obj).Action == ETM_OrderAction.ETM_OA_Buy ?
                                                       this.GridSettings["BuyAction"].Background.IntToColor(AlphaType.ConstantNonPremultiplied, ARGBScheme.NativeWPF) :
                                                       this.GridSettings["SellAction"].Background.IntToColor(AlphaType.ConstantNonPremultiplied, ARGBScheme.NativeWPF),
                                   obj => ((Order)obj).Action == ETM_OrderAction.ETM_OA_Buy ?
                                          this.GridSettings["BuyAction"].Foreground.IntToColor(AlphaType.ConstantNonPremultiplied, ARGBScheme.NativeWPF) :
                                          this.GridSettings["SellAction"].Foreground.IntToColor(AlphaType.ConstantNonPremultiplied, ARGBScheme.NativeWPF));

            // State
            this.MakeColoredColumn("StateStr", obj =>
                {
                    // The cast assumes each row object is an Order. Any other type throws
                    // InvalidCastException inside the colour callback.
                    Order o = (Order)obj;
                    // Each listed order state has its own settings entry. Note that ETM_OS_New
                    // maps to the SavedState key.
                    switch (o.State)
                    {
                        case ETM_OrderState.ETM_OS_New:
                            {
                                return this.GridSettings["SavedState"].Background.IntToColor(AlphaType.ConstantNonPremultiplied, ARGBScheme.NativeWPF);
                            }
                        case ETM_OrderState.ETM_OS_PreSubmitted:
                            {
                                return this.GridSettings["PreSubmittedState"].Background.IntToColor(AlphaType.ConstantNonPremultiplied, ARGBScheme.NativeWPF);
                            }
                        case ETM_OrderState.ETM_OS_Submitted:
                            {
                                return this.GridSettings["SubmittedState"].Background.IntToColor(AlphaType.ConstantNonPremultiplied, ARGBScheme.NativeWPF);
                            }
                        case ETM_OrderState.ETM_OS_Cancelled:
                            {
                                return this.GridSettings["CancelledState"].Background.IntToColor(AlphaType.ConstantNonPremultiplied, ARGBScheme.NativeWPF);
                            }
                        case ETM_OrderState.ETM_OS_Filled:
                            {
                                return this.GridSettings["FilledState"].Background.IntToColor(AlphaType.ConstantNonPremultiplied, ARGBScheme.NativeWPF);
                            }
                        case ETM_OrderState.ETM_OS_Rejected:
                            {
                                return this.GridSettings["RejectedState"].Background.IntToColor(AlphaType.ConstantNonPremultiplied, ARGBScheme.NativeWPF);
                            }
                        case ETM_OrderState.ETM_OS_Sent:
                            {
                                return this.GridSettings["SentState"].Background.IntToColor(AlphaType.ConstantNonPremultiplied, ARGBScheme.NativeWPF);
                            }
                        case ETM_OrderState.ETM_OS_PreCancelled:
                            {
                                return this.GridSettings["PreCancelledState"].Background.IntToColor(AlphaType.ConstantNonPremultiplied, ARGBScheme.NativeWPF);
                            }
                        case ETM_OrderState.ETM_OS_PartiallyFilled:
                            {
                                return this.GridSettings["PartiallyFilledState"].Background.IntToColor(AlphaType.ConstantNonPremultiplied, ARGBScheme.NativeWPF);
                            }
                        case ETM_OrderState.ETM_OS_PreChanged:
                            {
                                return this.GridSettings["PreChangedState"].Background.IntToColor(AlphaType.ConstantNonPremultiplied, ARGBScheme.NativeWPF);
                            }
                        case ETM_OrderState.ETM_OS_Ignored:
                            {
                                return this.GridSettings["IgnoredState"].Background.IntToColor(AlphaType.ConstantNonPremultiplied, ARGBScheme.NativeWPF);
                            }
                    }
                    // Any state not listed above returns Color.Empty instead of a registry colour.
                    return Color.Empty;
                },
                    obj =>
                    {
                        // The foreground switch mirrors the background switch case by case. A new
                        // state has to be added to both switches, or its two colours will come
                        // from different rules.
                        Order o = (Order)obj;
                        switch (o.State)
                        {
                            case ETM_OrderState.ETM_OS_New:
                                {
                                    return this.GridSettings["SavedState"].Foreground.IntToColor(AlphaType.ConstantNonPremultiplied, ARGBScheme.NativeWPF);
                                }
                            case ETM_OrderState.ETM_OS_PreSubmitted:
                                {
                                    return this.GridSettings["PreSubmittedState"].Foreground.IntToColor(AlphaType.ConstantNonPremultiplied, ARGBScheme.NativeWPF);
                                }
                            case ETM_OrderState.ETM_OS_Submitted:
                                {
                                    return this.GridSettings["SubmittedState"].Foreground.IntToColor(AlphaType.ConstantNonPremultiplied, ARGBScheme.NativeWPF);
                                }
                            case ETM_OrderState.ETM_OS_Cancelled:
                                {
                                    return this.GridSettings["CancelledState"].Foreground.IntToColor(AlphaType.ConstantNonPremultiplied, ARGBScheme.NativeWPF);
                                }
                            case ETM_OrderState.ETM_OS_Filled:
                                {
                                    return this.GridSettings["FilledState"].Foreground.IntToColor(AlphaType.ConstantNonPremultiplied, ARGBScheme.NativeWPF);
                                }
                            case ETM_OrderState.ETM_OS_Rejected:
                                {
                                    return this.GridSettings["RejectedState"].Foreground.IntToColor(AlphaType.ConstantNonPremultiplied, ARGBScheme.NativeWPF);
                                }
                            case ETM_OrderState.ETM_OS_Sent:
                                {
                                    return this.GridSettings["SentState"].Foreground.IntToColor(AlphaType.ConstantNonPremultiplied, ARGBScheme.NativeWPF);
                                }
                            case ETM_OrderState.ETM_OS_PreCancelled:
                                {
                                    return this.GridSettings["PreCancelledState"].Foreground.IntToColor(AlphaType.ConstantNonPremultiplied, ARGBScheme.NativeWPF);
                                }
                            case ETM_OrderState.ETM_OS_PartiallyFilled:
                                {
                                    return this.GridSettings["PartiallyFilledState"].Foreground.IntToColor(AlphaType.ConstantNonPremultiplied, ARGBScheme.NativeWPF);
                                }
                            case ETM_OrderState.ETM_OS_PreChanged:
                                {
                                    return this.GridSettings["PreChangedState"].Foreground.IntToColor(AlphaType.ConstantNonPremultiplied, ARGBScheme.NativeWPF);
                                }
                            case ETM_OrderState.ETM_OS_Ignored:
                                {
                                    return this.GridSettings["IgnoredState"].Foreground.IntToColor(AlphaType.ConstantNonPremultiplied, ARGBScheme.NativeWPF);
                                }
                        }
                        return Color.Empty;
                    });

            // Category
            this.MakeColoredColumn("CategoryStr", obj =>
                {
                    // Picks colours by order category. The five categories listed each have a
                    // matching settings entry.
                    var o = (Order)obj;
                    switch (o.Category)
                    {
                        case ETM_OrderCategory.ETM_OC_Market:
                            {
                                return this.GridSettings["MarketCategory"].Background.IntToColor(AlphaType.ConstantNonPremultiplied, ARGBScheme.NativeWPF);
                            }
                        case ETM_OrderCategory.ETM_OC_Stop:
                            {
                                return this.GridSettings["StopCategory"].Background.IntToColor(AlphaType.ConstantNonPremultiplied, ARGBScheme.NativeWPF);
                            }
                        case ETM_OrderCategory.ETM_OC_Limit:
                            {
                                return this.GridSettings["LimitCategory"].Background.IntToColor(AlphaType.ConstantNonPremultiplied, ARGBScheme.NativeWPF);
                            }
                        case ETM_OrderCategory.ETM_OC_StopLimit:
                            {
                                return this.GridSettings["StopLimitCategory"].Background.IntToColor(AlphaType.ConstantNonPremultiplied, ARGBScheme.NativeWPF);
                            }
                        case ETM_OrderCategory.ETM_OC_MarketRange:
                            {
                                return this.GridSettings["MarketRangeCategory"].Background.IntToColor(AlphaType.ConstantNonPremultiplied, ARGBScheme.NativeWPF);
                            }
                    }
                    // Categories outside the switch get Color.Empty.
                    return Color.Empty;
                },
                    obj =>
                    {
                        // Must stay in step with the background category switch above.
                        var o = (Order)obj;
                        switch (o.Category)
                        {
                            case ETM_OrderCategory.ETM_OC_Market:
                                {
                                    return this.GridSettings["MarketCategory"].Foreground.IntToColor(AlphaType.ConstantNonPremultiplied, ARGBScheme.NativeWPF);
                                }
                            case ETM_OrderCategory.ETM_OC_Stop:
                                {
                                    return this.GridSettings["StopCategory"].Foreground.IntToColor(AlphaType.ConstantNonPremultiplied, ARGBScheme.NativeWPF);
                                }
                            case ETM_OrderCategory.ETM_OC_Limit:
                                {
                                    return this.GridSettings["LimitCategory"].Foreground.IntToColor(AlphaType.ConstantNonPremultiplied, ARGBScheme.NativeWPF);
                                }
                            case ETM_OrderCategory.ETM_OC_StopLimit:
                                {
                                    return this.GridSettings["StopLimitCategory"].Foreground.IntToColor(AlphaType.ConstantNonPremultiplied, ARGBScheme.NativeWPF);
                                }
                            case ETM_OrderCategory.ETM_OC_MarketRange:
                                {
                                    return this.GridSettings["MarketRangeCategory"].Foreground.IntToColor(AlphaType.ConstantNonPremultiplied, ARGBScheme.NativeWPF);
                                }
                        }
                        return Color.Empty;
                    });

            // TIF
            this.MakeColoredColumn("TIFStr", obj =>
                {
                    // Picks colours by time in force. Unspecified and intraday orders fall through
                    // to one shared UnspecifiedTIF entry.
                    var o = (Order)obj;
                    switch (o.TIF)
                    {
                        case ETM_OrderTIF.ETM_OTIF_UnSpecified:
                        case ETM_OrderTIF.ETM_OTIF_IntraDay:
                            {
                                return this.GridSettings["UnspecifiedTIF"].Background.IntToColor(AlphaType.ConstantNonPremultiplied, ARGBScheme.NativeWPF);
                            }
                        case ETM_OrderTIF.ETM_OTIF_Day:
                            {
                                return this.GridSettings["DAYTIF"].Background.IntToColor(AlphaType.ConstantNonPremultiplied, ARGBScheme.NativeWPF);
                            }
                        case ETM_OrderTIF.ETM_OTIF_GoodTillCancel:
                            {
                                return this.GridSettings["GTCTIF"].Background.IntToColor(AlphaType.ConstantNonPremultiplied, ARGBScheme.NativeWPF);
                            }
                        case ETM_OrderTIF.ETM_OTIF_GoodTillDate:
                            {
                                return this.GridSettings["GTDTIF"].Background.IntToColor(AlphaType.ConstantNonPremultiplied, ARGBScheme.NativeWPF);
                            }
                        case ETM_OrderTIF.ETM_OTIF_IOC:
                            {
                                return this.GridSettings["IOCTIF"].Background.IntToColor(AlphaType.ConstantNonPremultiplied, ARGBScheme.NativeWPF);
                            }
                        case ETM_OrderTIF.ETM_OTIF_FOK:
                            {
                                return this.GridSettings["FOKTIF"].Background.IntToColor(AlphaType.ConstantNonPremultiplied, ARGBScheme.NativeWPF);
                            }
                        case ETM_OrderTIF.ETM_OTIF_AON:
                            {
                                return this.GridSettings["AONTIF"].Background.IntToColor(AlphaType.ConstantNonPremultiplied, ARGBScheme.NativeWPF);
                            }
                    }
                    // TIF values not listed get Color.Empty.
                    return Color.Empty;
                },
                    obj =>
                    {
                        // Mirrors the background TIF switch, including the shared unspecified and
                        // intraday case.
                        var o = (Order)obj;
                        switch (o.TIF)
                        {
                            case ETM_OrderTIF.ETM_OTIF_UnSpecified:
                            case ETM_OrderTIF.ETM_OTIF_IntraDay:
                                {
                                    return this.GridSettings["UnspecifiedTIF"].Foreground.IntToColor(AlphaType.ConstantNonPremultiplied, ARGBScheme.NativeWPF);
                                }
                            case ETM_OrderTIF.ETM_OTIF_Day:
                                {
                                    return this.GridSettings["DAYTIF"].Foreground.IntToColor(AlphaType.ConstantNonPremultiplied, ARGBScheme.NativeWPF);
                                }
                            case ETM_OrderTIF.ETM_OTIF_GoodTillCancel:
                                {
                                    return this.GridSettings["GTCTIF"].Foreground.IntToColor(AlphaType.ConstantNonPremultiplied, ARGBScheme.NativeWPF);
                                }
                            case ETM_OrderTIF.ETM_OTIF_GoodTillDate:
                                {
                                    return this.GridSettings["GTDTIF"].Foreground.IntToColor(AlphaType.ConstantNonPremultiplied, ARGBScheme.NativeWPF);
                                }
                            case ETM_OrderTIF.ETM_OTIF_IOC:
                                {
                                    return this.GridSettings["IOCTIF"].Foreground.IntToColor(AlphaType.ConstantNonPremultiplied, ARGBScheme.NativeWPF);
                                }
                            case ETM_OrderTIF.ETM_OTIF_FOK:
                                {
                                    return this.GridSettings["FOKTIF"].Foreground.IntToColor(AlphaType.ConstantNonPremultiplied, ARGBScheme.NativeWPF);
                                }
                            case ETM_OrderTIF.ETM_OTIF_AON:
                                {
                                    return this.GridSettings["AONTIF"].Foreground.IntToColor(AlphaType.ConstantNonPremultiplied, ARGBScheme.NativeWPF);
                                }
                        }
                        return Color.Empty;
                    });

            // Quantities
            this.MakeColoredColumn("Contracts", obj => this.GridSettings["Quantity"].Background.IntToColor(AlphaType.ConstantNonPremultiplied, ARGBScheme.NativeWPF),
                                   obj => this.GridSettings["Quantity"].Foreground.IntToColor(AlphaType.ConstantNonPremultiplied, ARGBScheme.NativeWPF));

            // A filled count above zero uses PositiveQuantityFilled. Zero, and any negative count,
            // uses FlatQuantityFilled. Example: 0 filled gives the flat colours, and 3 filled
            // gives the positive colours.
            this.MakeColoredColumn("FilledContracts", obj => ((Order)obj).FilledContracts > 0 ?
                                                             this.GridSettings["PositiveQuantityFilled"].Background.IntToColor(AlphaType.ConstantNonPremultiplied, ARGBScheme.NativeWPF) :
                                                             this.GridSettings["FlatQuantityFilled"].Background.IntToColor(AlphaType.ConstantNonPremultiplied, ARGBScheme.NativeWPF),
                                   obj => ((Order)obj).FilledContracts > 0 ?
                                          this.GridSettings["PositiveQuantityFilled"].Foreground.IntToColor(AlphaType.ConstantNonPremultiplied, ARGBScheme.NativeWPF) :
                                          this.GridSettings["FlatQuantityFilled"].Foreground.IntToColor(AlphaType.ConstantNonPremultiplied, ARGBScheme.NativeWPF));

            // Same test on the remaining quantity. Any LeftContracts above zero gives
            // PositiveQuantityLeft, otherwise FlatQuantityLeft.
            this.MakeColoredColumn("LeftContracts", obj => ((Order)obj).LeftContracts > 0 ?
                                                           this.GridSettings["PositiveQuantityLeft"].Background.IntToColor(AlphaType.ConstantNonPremultiplied, ARGBScheme.NativeWPF) :
                                                           this.GridSettings["FlatQuantityLeft"].Background.IntToColor(AlphaType.ConstantNonPremultiplied, ARGBScheme.NativeWPF),
                                   obj => ((Order)obj).LeftContracts > 0 ?
                                          this.GridSettings["PositiveQuantityLeft"].Foreground.IntToColor(AlphaType.ConstantNonPremultiplied, ARGBScheme.NativeWPF) :
                                          this.GridSettings["FlatQuantityLeft"].Foreground.IntToColor(AlphaType.ConstantNonPremultiplied, ARGBScheme.NativeWPF));

            // Prices
            this.MakeColoredColumn("StopPriceStr", obj => this.GridSettings["Stop"].Background.IntToColor(AlphaType.ConstantNonPremultiplied, ARGBScheme.NativeWPF),
                                   obj => this.GridSettings["Stop"].Foreground.IntToColor(AlphaType.ConstantNonPremultiplied, ARGBScheme.NativeWPF));

            // The limit price text column reads the Limit entry.
            this.MakeColoredColumn("LimitPriceStr", obj => this.GridSettings["Limit"].Background.IntToColor(AlphaType.ConstantNonPremultiplied, ARGBScheme.NativeWPF),
                                   obj => this.GridSettings["Limit"].Foreground.IntToColor(AlphaType.ConstantNonPremultiplied, ARGBScheme.NativeWPF));

            // The execution price column takes its colours from the Filled entry.
            this.MakeColoredColumn("ExecPriceStr", obj => this.GridSettings["Filled"].Background.IntToColor(AlphaType.ConstantNonPremultiplied, ARGBScheme.NativeWPF),
                                   obj => this.GridSettings["Filled"].Foreground.IntToColor(AlphaType.ConstantNonPremultiplied, ARGBScheme.NativeWPF));

            // The BrokerSpecificID column reads the BrokerOrderID key.
            this.MakeColoredColumn("BrokerSpecificID", obj => this.GridSettings["BrokerOrderID"].Background.IntToColor(AlphaType.ConstantNonPremultiplied, ARGBScheme.NativeWPF),
                                   obj => this.GridSettings["BrokerOrderID"].Foreground.IntToColor(AlphaType.ConstantNonPremultiplied, ARGBScheme.NativeWPF));

            // The OCOGroupID column reads the OCOID key.
            this.MakeColoredColumn("OCOGroupID", obj => this.GridSettings["OCOID"].Background.IntToColor(AlphaType.ConstantNonPremultiplied, ARGBScheme.NativeWPF),
                                   obj => this.GridSettings["OCOID"].Foreground.IntToColor(AlphaType.ConstantNonPremultiplied, ARGBScheme.NativeWPF));
        }

        /// <summary>
        /// Resizes Grid to the page size minus 6 pixels of width and 35 of height before the base
        /// handler runs. The 35 exceeds the 29-pixel settings panel height. Example: a 1013 by 333
        /// page gives a 1007 by 298 grid.
        /// </summary>
        protected override void OnSizeChanged(EventArgs e)
        {
            int width = Size.Width - 6;
            // The clamp keeps the width at least 1 when the page is narrower than 7 pixels, so the
            // grid never gets a zero or negative size.
            if (width < 1)
                width = 1;
            int height = Size.Height - 35;
            // Same clamp for height. A page 35 pixels tall or less still gives the grid a height
            // of 1.
            if (height < 1)
                height = 1;

            Grid.Size = new Size(width, height);
            base.OnSizeChanged(e);
        }

        /// <summary>
        /// Adapts an enum-valued states filter to a string list. A combo box can bind to the list
        /// for its items, and reading or writing CurrentValue converts through the two static
        /// tables.
        /// </summary>
        private class OrderStatesFilterThunk : BindingList<string>, IListFilter<string>
        {
            /// <summary>
            /// Wrapped filter. Events and CurrentIsAll go straight to it, and CurrentValue is
            /// converted on the way in and out.
            /// </summary>
            private readonly IListFilter<ETM_FilterOrdersStates> m_impl;

            /// <summary>
            /// Maps each states filter value to its display text. The display texts must be
            /// distinct, or building s_reverse_values throws during type initialization.
            /// </summary>
            private static readonly Dictionary<ETM_FilterOrdersStates, string> s_values =
                new Dictionary<ETM_FilterOrdersStates, string>
                {
                    {ETM_FilterOrdersStates.ETM_FOS_All, Resource.StringResources_AllValue_All},
                    {ETM_FilterOrdersStates.ETM_FOS_PendingAndFilled, Resource.OrderStatesFilter_Pending___Filled},
                    {ETM_FilterOrdersStates.ETM_FOS_Pending, Resource.OrderStatesFilterThunk_OrderStatesFilterThunk_Pending},
                    {ETM_FilterOrdersStates.ETM_FOS_Filled, Resource.OrderStatesFilterThunk_OrderStatesFilterThunk_Filled},
                    {ETM_FilterOrdersStates.ETM_FOS_CancelledAndRejected, Resource.OrderStatesFilterThunk_OrderStatesFilterThunk_Cancelled_Rejected}
                };

            /// <summary>
            /// Reverse table built from s_values, used to turn the string the user picked back into
            /// the enum value.
            /// </summary>
            private static readonly IDictionary<string, ETM_FilterOrdersStates> s_reverse_values =
                s_values.ToDictionary(pair => pair.Value, pair => pair.Key);

            /// <summary>
            /// Fills the bindable list with the display strings in the dictionary's enumeration
            /// order. That list is what the combo box shows.
            /// </summary>
            public OrderStatesFilterThunk(IListFilter<ETM_FilterOrdersStates> statesImpl)
            {
                m_impl = statesImpl;

                foreach (string value in s_values.Values)
                {
                    Add(value);
                }
            }

            #region IListFilter<string> Members

            /// <summary>
            /// Handlers are attached to the wrapped filter itself, so they fire whenever the
            /// underlying enum value changes, whoever changed it.
            /// </summary>
            public event EventHandler CurrentChanged
            {
                add { m_impl.CurrentChanged += value; }
                remove { m_impl.CurrentChanged -= value; }
            }

            /// <summary>
            /// Getting converts the inner enum value to text, and setting converts text back.
            /// Either direction throws KeyNotFoundException for a value missing from the tables.
            /// </summary>
            public string CurrentValue
            {
                get { return to_string(m_impl.CurrentValue); }
                set { m_impl.CurrentValue = from_string(value); }
            }

            /// <summary>
            /// Plain dictionary lookup. A string that is not one of the five display texts throws
            /// KeyNotFoundException.
            /// </summary>
            private ETM_FilterOrdersStates from_string(string value)
            {
                return s_reverse_values[value];
            }

            /// <summary>
            /// Throws KeyNotFoundException if the wrapped filter holds an ETM_FilterOrdersStates
            /// value that is not in s_values.
            /// </summary>
            private string to_string(ETM_FilterOrdersStates val)
            {
                return s_values[val];
            }

            /// <summary>
            /// Answered by the wrapped filter, not worked out from the string value.
            /// </summary>
            public bool CurrentIsAll
            {
                get { return m_impl.CurrentIsAll; }
            }

            /// <summary>
            /// Returns a new array copied from the list items, so changing the array does not
            /// change the bound list.
            /// </summary>
            public string[] Values
            {
                get { return this.Items.ToArray(); }
            }

            #endregion

            #region IBaseFilter<string> Members

            public event EventHandler StartChanging;

            public event EventHandler FinishChanging;

            public event EventHandler ReloadStarted;

            public event EventHandler ReloadFinished;

            public bool ResetEmptyFilter2Default
            {
                set { }
            }

            #endregion
        }
    }
}
