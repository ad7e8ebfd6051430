/*
 * Holds one process-wide set of grid appearance settings: one registry each for the account,
 * position, order and log grids. All four are built with their default fonts and colours the first
 * time Instance is read. Each default colour is an int produced from a resource string and a hex
 * literal, stored under a named key that grid pages later look up, as the account tab does with
 * OPTAccount_Grid. Settings returns the four registries in a fixed order, and Apply, Revert and
 * ApplyAndSave walk that sequence so that one call acts on every grid.
 */
using System.Collections.Generic;
using System.Drawing;

using SimplesNet;
using SimplesNet.GridUISettings;
using ZendeDor;
using CustomControls;
using ZendeDor.TradeManager.Binding;

namespace ZendeDor.TradeManager
{
    public class GlobalSettings : Notify
    {
        #region Реализация синглтона
        /// <summary>
        /// Set once by Instance and not reassigned anywhere in this class.
        /// </summary>
        private static GlobalSettings _instance;
        /// <summary>
        /// Lock object used only by Instance, so that the first construction happens on one thread
        /// at a time.
        /// </summary>
        private static object _syncInstance = new object();
        /// <summary>
        /// The outer null check skips the lock once the instance exists. The inner check, made
        /// while holding the lock, stops a second thread that also saw null from building another
        /// set of registries.
        /// </summary>
        public static GlobalSettings Instance
        {
            get
            {
                if (_instance == null)
                    lock (_syncInstance)
                        if (_instance == null)
                        {
                            // Reached only by the first thread that takes the lock while _instance
                            // is still null.
                            _instance = new GlobalSettings();
                        }
                return _instance;
            }
        }
        /// <summary>
        /// Private, so Instance is the only way to create the settings. It computes every default
        /// colour first and then builds the registries that use them.
        /// </summary>
        private GlobalSettings()
        {
            // StrHexToColor takes a resource string and a hex literal and yields an int.
            // AddColumnSettings stores these ints, and the account tab later turns the stored
            // Background and Foreground values into colours with IntToColor using the BGR scheme
            // and no alpha.
            int DefaultGridBackground = DrawingColorHelper.StrHexToColor(ResourcesPublic.DefaultGridBackground, "#FFFFFF");
            int DefaultGridForeground = DrawingColorHelper.StrHexToColor(ResourcesPublic.DefaultGridForeground, "#000000");

            // The Flat, Long, Negative, Positive and Short pairs are shared by several grids. For
            // example, FlatOpenPL in the account registry and FlatOpenPL in the position registry
            // receive the same pair.
            int DefaultGridFlatBackground = DrawingColorHelper.StrHexToColor(ResourcesPublic.DefaultGridFlatBackground, "#FFFFFF");
            int DefaultGridFlatForeground = DrawingColorHelper.StrHexToColor(ResourcesPublic.DefaultGridFlatForeground, "#000000");
            int DefaultGridLongBackground = DrawingColorHelper.StrHexToColor(ResourcesPublic.DefaultGridLongBackground, "#1E90FF");
            int DefaultGridLongForeground = DrawingColorHelper.StrHexToColor(ResourcesPublic.DefaultGridLongForeground, "#000000");
            int DefaultGridNegativeBackground = DrawingColorHelper.StrHexToColor(ResourcesPublic.DefaultGridNegativeBackground, "#EF4341");
            int DefaultGridNegativeForeground = DrawingColorHelper.StrHexToColor(ResourcesPublic.DefaultGridNegativeForeground, "#000000");
            int DefaultGridPositiveBackground = DrawingColorHelper.StrHexToColor(ResourcesPublic.DefaultGridPositiveBackground, "#3C9E3C");
            int DefaultGridPositiveForeground = DrawingColorHelper.StrHexToColor(ResourcesPublic.DefaultGridPositiveForeground, "#000000");
            int DefaultGridShortBackground = DrawingColorHelper.StrHexToColor(ResourcesPublic.DefaultGridShortBackground, "#FF0000");
            int DefaultGridShortForeground = DrawingColorHelper.StrHexToColor(ResourcesPublic.DefaultGridShortForeground, "#000000");

            // From here the resource strings come from Resource rather than ResourcesPublic. These
            // pairs are used only by the order and log registries.
            int DefaultGridBuyActionBackground = DrawingColorHelper.StrHexToColor(Resource.DefaultGridBuyActionBackground, "#1E90FF");
            int DefaultGridBuyActionForeground = DrawingColorHelper.StrHexToColor(Resource.DefaultGridBuyActionForeground, "#000000");
            int DefaultGridSellActionBackground = DrawingColorHelper.StrHexToColor(Resource.DefaultGridSellActionBackground, "#FF0000");
            int DefaultGridSellActionForeground = DrawingColorHelper.StrHexToColor(Resource.DefaultGridSellActionForeground, "#000000");

            // One pair per order state. Each pair is used once, for the matching State key of the
            // orders registry.
            int DefaultGridSavedStateBackground = DrawingColorHelper.StrHexToColor(Resource.DefaultGridSavedStateBackground, "#FFFFFF");
            int DefaultGridSavedStateForeground = DrawingColorHelper.StrHexToColor(Resource.DefaultGridSavedStateForeground, "#000000");
            int DefaultGridPreSubmittedStateBackground = DrawingColorHelper.StrHexToColor(Resource.DefaultGridPreSubmittedStateBackground, "#FFFF00");
            int DefaultGridPreSubmittedStateForeground = DrawingColorHelper.StrHexToColor(Resource.DefaultGridPreSubmittedStateForeground, "#000000");
            int DefaultGridSubmittedStateBackground = DrawingColorHelper.StrHexToColor(Resource.DefaultGridSubmittedStateBackground, "#008000");
            int DefaultGridSubmittedStateForeground = DrawingColorHelper.StrHexToColor(Resource.DefaultGridSubmittedStateForeground, "#000000");
            int DefaultGridCancelledStateBackground = DrawingColorHelper.StrHexToColor(Resource.DefaultGridCancelledStateBackground, "#FFFFFF");
            int DefaultGridCancelledStateForeground = DrawingColorHelper.StrHexToColor(Resource.DefaultGridCancelledStateForeground, "#000000");
            int DefaultGridFilledStateBackground = DrawingColorHelper.StrHexToColor(Resource.DefaultGridFilledStateBackground, "#FFFFFF");
            int DefaultGridFilledStateForeground = DrawingColorHelper.StrHexToColor(Resource.DefaultGridFilledStateForeground, "#000000");
            int DefaultGridRejectedStateBackground = DrawingColorHelper.StrHexToColor(Resource.DefaultGridRejectedStateBackground, "#8B0000");
            int DefaultGridRejectedStateForeground = DrawingColorHelper.StrHexToColor(Resource.DefaultGridRejectedStateForeground, "#000000");
            int DefaultGridSentStateBackground = DrawingColorHelper.StrHexToColor(Resource.DefaultGridSentStateBackground, "#FFFF00");
            int DefaultGridSentStateForeground = DrawingColorHelper.StrHexToColor(Resource.DefaultGridSentStateForeground, "#000000");
            int DefaultGridPreCancelledStateBackground = DrawingColorHelper.StrHexToColor(Resource.DefaultGridPreCancelledStateBackground, "#FFB6C1");
            int DefaultGridPreCancelledStateForeground = DrawingColorHelper.StrHexToColor(Resource.DefaultGridPreCancelledStateForeground, "#000000");
            int DefaultGridPartiallyFilledStateBackground = DrawingColorHelper.StrHexToColor(Resource.DefaultGridPartiallyFilledStateBackground, "#FFFFFF");
            int DefaultGridPartiallyFilledStateForeground = DrawingColorHelper.StrHexToColor(Resource.DefaultGridPartiallyFilledStateForeground, "#000000");
            int DefaultGridPreChangedStateBackground = DrawingColorHelper.StrHexToColor(Resource.DefaultGridPreChangedStateBackground, "#FFA500");
            int DefaultGridPreChangedStateForeground = DrawingColorHelper.StrHexToColor(Resource.DefaultGridPreChangedStateForeground, "#000000");
            int DefaultGridIgnoredStateBackground = DrawingColorHelper.StrHexToColor(Resource.DefaultGridIgnoredStateBackground, "#FFFFFF");
            int DefaultGridIgnoredStateForeground = DrawingColorHelper.StrHexToColor(Resource.DefaultGridIgnoredStateForeground, "#000000");

            // One pair per order category, used by the five Category keys of the orders registry.
            int DefaultGridMarketCategoryBackground = DrawingColorHelper.StrHexToColor(Resource.DefaultGridMarketCategoryBackground, "#FFFFFF");
            int DefaultGridMarketCategoryForeground = DrawingColorHelper.StrHexToColor(Resource.DefaultGridMarketCategoryForeground, "#000000");
            int DefaultGridStopCategoryBackground = DrawingColorHelper.StrHexToColor(Resource.DefaultGridStopCategoryBackground, "#FFFFFF");
            int DefaultGridStopCategoryForeground = DrawingColorHelper.StrHexToColor(Resource.DefaultGridStopCategoryForeground, "#000000");
            int DefaultGridLimitCategoryBackground = DrawingColorHelper.StrHexToColor(Resource.DefaultGridLimitCategoryBackground, "#FFFFFF");
            int DefaultGridLimitCategoryForeground = DrawingColorHelper.StrHexToColor(Resource.DefaultGridLimitCategoryForeground, "#000000");
            int DefaultGridStopLimitCategoryBackground = DrawingColorHelper.StrHexToColor(Resource.DefaultGridStopLimitCategoryBackground, "#FFFFFF");
            int DefaultGridStopLimitCategoryForeground = DrawingColorHelper.StrHexToColor(Resource.DefaultGridStopLimitCategoryForeground, "#000000");
            int DefaultGridMarketRangeCategoryBackground = DrawingColorHelper.StrHexToColor(Resource.DefaultGridMarketRangeCategoryBackground, "#FFFFFF");
            int DefaultGridMarketRangeCategoryForeground = DrawingColorHelper.StrHexToColor(Resource.DefaultGridMarketRangeCategoryForeground, "#000000");

            // One pair per time-in-force value, used by the TIF keys of the orders registry.
            int DefaultGridUnspecifiedTIFBackground = DrawingColorHelper.StrHexToColor(Resource.DefaultGridUnspecifiedTIFBackground, "#FFFFFF");
            int DefaultGridUnspecifiedTIFForeground = DrawingColorHelper.StrHexToColor(Resource.DefaultGridUnspecifiedTIFForeground, "#000000");
            int DefaultGridDAYTIFBackground = DrawingColorHelper.StrHexToColor(Resource.DefaultGridDAYTIFBackground, "#FFFFFF");
            int DefaultGridDAYTIFForeground = DrawingColorHelper.StrHexToColor(Resource.DefaultGridDAYTIFForeground, "#000000");
            int DefaultGridGTCTIFBackground = DrawingColorHelper.StrHexToColor(Resource.DefaultGridGTCTIFBackground, "#FFFFFF");
            int DefaultGridGTCTIFForeground = DrawingColorHelper.StrHexToColor(Resource.DefaultGridGTCTIFForeground, "#000000");
            int DefaultGridGTDTIFBackground = DrawingColorHelper.StrHexToColor(Resource.DefaultGridGTDTIFBackground, "#FFFFFF");
            int DefaultGridGTDTIFForeground = DrawingColorHelper.StrHexToColor(Resource.DefaultGridGTDTIFForeground, "#000000");
            int DefaultGridIOCTIFBackground = DrawingColorHelper.StrHexToColor(Resource.DefaultGridIOCTIFBackground, "#FFFFFF");
            int DefaultGridIOCTIFForeground = DrawingColorHelper.StrHexToColor(Resource.DefaultGridIOCTIFForeground, "#000000");
            int DefaultGridFOKTIFBackground = DrawingColorHelper.StrHexToColor(Resource.DefaultGridFOKTIFBackground, "#FFFFFF");
            int DefaultGridFOKTIFForeground = DrawingColorHelper.StrHexToColor(Resource.DefaultGridFOKTIFForeground, "#000000");
            int DefaultGridAONTIFBackground = DrawingColorHelper.StrHexToColor(Resource.DefaultGridAONTIFBackground, "#FFFFFF");
            int DefaultGridAONTIFForeground = DrawingColorHelper.StrHexToColor(Resource.DefaultGridAONTIFForeground, "#000000");

            // Log severity pairs, used only by OPTLogs_Grid.
            int DefaultGridInformationBackground = DrawingColorHelper.StrHexToColor(Resource.DefaultGridInformationBackground, "#FFFFFF");
            int DefaultGridInformationForeground = DrawingColorHelper.StrHexToColor(Resource.DefaultGridInformationForeground, "#000000");
            int DefaultGridWarningBackground = DrawingColorHelper.StrHexToColor(Resource.DefaultGridWarningBackground, "#FFD700");
            int DefaultGridWarningForeground = DrawingColorHelper.StrHexToColor(Resource.DefaultGridWarningForeground, "#000000");
            int DefaultGridErrorBackground = DrawingColorHelper.StrHexToColor(Resource.DefaultGridErrorBackground, "#FF0000");
            int DefaultGridErrorForeground = DrawingColorHelper.StrHexToColor(Resource.DefaultGridErrorForeground, "#FFFFFF");
            #region Defaults

            // Each registry receives the registry path, its own section name and two font triples
            // taken from the system default font: name, size and bold flag. The (int) cast drops
            // the fractional part, so a default size of 8.25 is stored as 8. Any style other than
            // bold, such as italic, is not carried over.
            OPTAccount_Grid = new GridSettingsRegistry(RegistryPath, "OPT_Account",
                    SystemFonts.DefaultFont.Name,
                    (int)SystemFonts.DefaultFont.Size,
                    SystemFonts.DefaultFont.Style.HasFlag(FontStyle.Bold),
                    SystemFonts.DefaultFont.Name,
                    (int)SystemFonts.DefaultFont.Size,
                    SystemFonts.DefaultFont.Style.HasFlag(FontStyle.Bold));

            // The keys added here must match the strings the account tab passes to GridSettings.
            // If only one side is renamed, the other side looks up a key this registry was never
            // given.
            OPTAccount_Grid.AddColumnSettings("Profile",
                DefaultGridBackground, DefaultGridForeground);
            OPTAccount_Grid.AddColumnSettings("Account",
                DefaultGridBackground, DefaultGridForeground);
            // Balance has flat and positive keys but no negative one. This matches the account
            // tab's rule, which sends zero and negative balances to FlatBalance.
            OPTAccount_Grid.AddColumnSettings("FlatBalance",
                DefaultGridFlatBackground, DefaultGridFlatForeground);
            OPTAccount_Grid.AddColumnSettings("PositiveBalance",
                DefaultGridPositiveBackground, DefaultGridPositiveForeground);
            // Equity, and open P/L below, get all three sign keys because the account tab colours
            // them three ways.
            OPTAccount_Grid.AddColumnSettings("FlatEquity",
                DefaultGridFlatBackground, DefaultGridFlatForeground);
            OPTAccount_Grid.AddColumnSettings("PositiveEquity",
                DefaultGridPositiveBackground, DefaultGridPositiveForeground);
            OPTAccount_Grid.AddColumnSettings("NegativeEquity",
                DefaultGridNegativeBackground, DefaultGridNegativeForeground);
            OPTAccount_Grid.AddColumnSettings("FlatOpenPL",
                DefaultGridFlatBackground, DefaultGridFlatForeground);
            OPTAccount_Grid.AddColumnSettings("PositiveOpenPL",
                DefaultGridPositiveBackground, DefaultGridPositiveForeground);
            OPTAccount_Grid.AddColumnSettings("NegativeOpenPL",
                DefaultGridNegativeBackground, DefaultGridNegativeForeground);

            // Position grid registry, built the same way under its own section name and with the
            // same default fonts.
            OPTPosition_Grid = new GridSettingsRegistry(RegistryPath, "OPT_Position",
                    SystemFonts.DefaultFont.Name,
                    (int)SystemFonts.DefaultFont.Size,
                    SystemFonts.DefaultFont.Style.HasFlag(FontStyle.Bold),
                    SystemFonts.DefaultFont.Name,
                    (int)SystemFonts.DefaultFont.Size,
                    SystemFonts.DefaultFont.Style.HasFlag(FontStyle.Bold));

            // Profile, Account and Instrument use the generic pair, as the plain columns do in
            // every registry.
            OPTPosition_Grid.AddColumnSettings("Profile",
                DefaultGridBackground, DefaultGridForeground);
            OPTPosition_Grid.AddColumnSettings("Account",
                DefaultGridBackground, DefaultGridForeground);
            OPTPosition_Grid.AddColumnSettings("Instrument",
                DefaultGridBackground, DefaultGridForeground);
            // Direction keys (flat, long, short) and signed quantity keys (flat, positive,
            // negative) are separate, so a position's side and its quantity sign can be coloured
            // independently.
            OPTPosition_Grid.AddColumnSettings("FlatPosition",
                DefaultGridFlatBackground, DefaultGridFlatForeground);
            OPTPosition_Grid.AddColumnSettings("LongPosition",
                DefaultGridLongBackground, DefaultGridLongForeground);
            OPTPosition_Grid.AddColumnSettings("ShortPosition",
                DefaultGridShortBackground, DefaultGridShortForeground);
            OPTPosition_Grid.AddColumnSettings("FlatQuantity",
                DefaultGridFlatBackground, DefaultGridFlatForeground);
            OPTPosition_Grid.AddColumnSettings("PositiveQuantity",
                DefaultGridPositiveBackground, DefaultGridPositiveForeground);
            OPTPosition_Grid.AddColumnSettings("NegativeQuantity",
                DefaultGridNegativeBackground, DefaultGridNegativeForeground);
            OPTPosition_Grid.AddColumnSettings("AveragePrice",
                DefaultGridBackground, DefaultGridForeground);
            OPTPosition_Grid.AddColumnSettings("FlatOpenPL",
                DefaultGridFlatBackground, DefaultGridFlatForeground);
            OPTPosition_Grid.AddColumnSettings("PositiveOpenPL",
                DefaultGridPositiveBackground, DefaultGridPositiveForeground);
            OPTPosition_Grid.AddColumnSettings("NegativeOpenPL",
                DefaultGridNegativeBackground, DefaultGridNegativeForeground);

            // Orders registry. Plain columns take the generic pair, while action, state, category
            // and time-in-force each get one key per value.
            OPTOrders_Grid = new GridSettingsRegistry(RegistryPath, "OPT_Orders",
                    SystemFonts.DefaultFont.Name,
                    (int)SystemFonts.DefaultFont.Size,
                    SystemFonts.DefaultFont.Style.HasFlag(FontStyle.Bold),
                    SystemFonts.DefaultFont.Name,
                    (int)SystemFonts.DefaultFont.Size,
                    SystemFonts.DefaultFont.Style.HasFlag(FontStyle.Bold));

            OPTOrders_Grid.AddColumnSettings("Generated",
                DefaultGridBackground, DefaultGridForeground);
            OPTOrders_Grid.AddColumnSettings("FilledCanceled",
                DefaultGridBackground, DefaultGridForeground);
            OPTOrders_Grid.AddColumnSettings("Account",
                DefaultGridBackground, DefaultGridForeground);
            OPTOrders_Grid.AddColumnSettings("Profile",
                DefaultGridBackground, DefaultGridForeground);
            OPTOrders_Grid.AddColumnSettings("Instrument",
                DefaultGridBackground, DefaultGridForeground);
            OPTOrders_Grid.AddColumnSettings("Resolution",
                DefaultGridBackground, DefaultGridForeground);
            OPTOrders_Grid.AddColumnSettings("OrderName",
                DefaultGridBackground, DefaultGridForeground);
            OPTOrders_Grid.AddColumnSettings("StrategyName",
                DefaultGridBackground, DefaultGridForeground);
            OPTOrders_Grid.AddColumnSettings("Workspace",
                DefaultGridBackground, DefaultGridForeground);
            // Buy and sell actions use their own Resource pairs, not the shared long and short
            // pairs, so they can be recoloured separately.
            OPTOrders_Grid.AddColumnSettings("BuyAction",
                DefaultGridBuyActionBackground, DefaultGridBuyActionForeground);
            OPTOrders_Grid.AddColumnSettings("SellAction",
                DefaultGridSellActionBackground, DefaultGridSellActionForeground);
            // State keys come next, one per order state, each taking its default pair from the
            // state group above.
            OPTOrders_Grid.AddColumnSettings("SavedState",
                DefaultGridSavedStateBackground, DefaultGridSavedStateForeground);
            OPTOrders_Grid.AddColumnSettings("PreSubmittedState",
                DefaultGridPreSubmittedStateBackground, DefaultGridPreSubmittedStateForeground);
            OPTOrders_Grid.AddColumnSettings("SubmittedState",
                DefaultGridSubmittedStateBackground, DefaultGridSubmittedStateForeground);
            OPTOrders_Grid.AddColumnSettings("CancelledState",
                DefaultGridCancelledStateBackground, DefaultGridCancelledStateForeground);
            OPTOrders_Grid.AddColumnSettings("FilledState",
                DefaultGridFilledStateBackground, DefaultGridFilledStateForeground);
            OPTOrders_Grid.AddColumnSettings("RejectedState",
                DefaultGridRejectedStateBackground, DefaultGridRejectedStateForeground);
            OPTOrders_Grid.AddColumnSettings("SentState",
                DefaultGridSentStateBackground, DefaultGridSentStateForeground);
            OPTOrders_Grid.AddColumnSettings("PreCancelledState",
                DefaultGridPreCancelledStateBackground, DefaultGridPreCancelledStateForeground);
            OPTOrders_Grid.AddColumnSettings("PartiallyFilledState",
                DefaultGridPartiallyFilledStateBackground, DefaultGridPartiallyFilledStateForeground);
            OPTOrders_Grid.AddColumnSettings("PreChangedState",
                DefaultGridPreChangedStateBackground, DefaultGridPreChangedStateForeground);
            OPTOrders_Grid.AddColumnSettings("IgnoredState",
                DefaultGridIgnoredStateBackground, DefaultGridIgnoredStateForeground);
            // Category keys, one per order category.
            OPTOrders_Grid.AddColumnSettings("MarketCategory",
                DefaultGridMarketCategoryBackground, DefaultGridMarketCategoryForeground);
            OPTOrders_Grid.AddColumnSettings("StopCategory",
                DefaultGridStopCategoryBackground, DefaultGridStopCategoryForeground);
            OPTOrders_Grid.AddColumnSettings("LimitCategory",
                DefaultGridLimitCategoryBackground, DefaultGridLimitCategoryForeground);
            OPTOrders_Grid.AddColumnSettings("StopLimitCategory",
                DefaultGridStopLimitCategoryBackground, DefaultGridStopLimitCategoryForeground);
            OPTOrders_Grid.AddColumnSettings("MarketRangeCategory",
                DefaultGridMarketRangeCategoryBackground, DefaultGridMarketRangeCategoryForeground);
            // Time-in-force keys, one per value, including an Unspecified entry.
            OPTOrders_Grid.AddColumnSettings("UnspecifiedTIF",
                DefaultGridUnspecifiedTIFBackground, DefaultGridUnspecifiedTIFForeground);
            OPTOrders_Grid.AddColumnSettings("DAYTIF",
                DefaultGridDAYTIFBackground, DefaultGridDAYTIFForeground);
            OPTOrders_Grid.AddColumnSettings("GTCTIF",
                DefaultGridGTCTIFBackground, DefaultGridGTCTIFForeground);
            OPTOrders_Grid.AddColumnSettings("GTDTIF",
                DefaultGridGTDTIFBackground, DefaultGridGTDTIFForeground);
            OPTOrders_Grid.AddColumnSettings("IOCTIF",
                DefaultGridIOCTIFBackground, DefaultGridIOCTIFForeground);
            OPTOrders_Grid.AddColumnSettings("FOKTIF",
                DefaultGridFOKTIFBackground, DefaultGridFOKTIFForeground);
            OPTOrders_Grid.AddColumnSettings("AONTIF",
                DefaultGridAONTIFBackground, DefaultGridAONTIFForeground);
            OPTOrders_Grid.AddColumnSettings("Quantity",
                DefaultGridBackground, DefaultGridForeground);
            // Filled and remaining quantities have only flat and positive keys, with no negative
            // variant.
            OPTOrders_Grid.AddColumnSettings("FlatQuantityFilled",
                DefaultGridFlatBackground, DefaultGridFlatForeground);
            OPTOrders_Grid.AddColumnSettings("PositiveQuantityFilled",
                DefaultGridPositiveBackground, DefaultGridPositiveForeground);
            OPTOrders_Grid.AddColumnSettings("FlatQuantityLeft",
                DefaultGridFlatBackground, DefaultGridFlatForeground);
            OPTOrders_Grid.AddColumnSettings("PositiveQuantityLeft",
                DefaultGridPositiveBackground, DefaultGridPositiveForeground);
            OPTOrders_Grid.AddColumnSettings("Stop",
                DefaultGridBackground, DefaultGridForeground);
            OPTOrders_Grid.AddColumnSettings("Limit",
                DefaultGridBackground, DefaultGridForeground);
            OPTOrders_Grid.AddColumnSettings("Filled",
                DefaultGridBackground, DefaultGridForeground);
            OPTOrders_Grid.AddColumnSettings("BrokerOrderID",
                DefaultGridBackground, DefaultGridForeground);
            OPTOrders_Grid.AddColumnSettings("OCOID",
                DefaultGridBackground, DefaultGridForeground);

            // Log grid registry, which has only three severity keys and no generic column keys.
            OPTLogs_Grid = new GridSettingsRegistry(RegistryPath, "OPT_Logs",
                    SystemFonts.DefaultFont.Name,
                    (int)SystemFonts.DefaultFont.Size,
                    SystemFonts.DefaultFont.Style.HasFlag(FontStyle.Bold),
                    SystemFonts.DefaultFont.Name,
                    (int)SystemFonts.DefaultFont.Size,
                    SystemFonts.DefaultFont.Style.HasFlag(FontStyle.Bold));

            OPTLogs_Grid.AddColumnSettings("Information",
                DefaultGridInformationBackground, DefaultGridInformationForeground);
            OPTLogs_Grid.AddColumnSettings("Warning",
                DefaultGridWarningBackground, DefaultGridWarningForeground);
            OPTLogs_Grid.AddColumnSettings("Error",
                DefaultGridErrorBackground, DefaultGridErrorForeground);

            #endregion
        }
        #endregion
        #region Методы и свойства работы с настройками
        /// <summary>
        /// Passed to every registry constructor. As a static field it is initialised before
        /// Instance runs the constructor, so the registries see this value. Assigning a new path
        /// after Instance has been read leaves the registries already built with the old string.
        /// </summary>
        public static string RegistryPath = @"MCPortfolio\GridsUISettings"; // Путь в реестре до настроек

        /// <summary>
        /// Resets each registry to its defaults, passing isOnFireChange through and true as the
        /// second argument.
        /// </summary>
        private void InitToDefault(bool isOnFireChange)
        {
            foreach (var setting in Settings)
                setting.InitToDefault(isOnFireChange, true);
        }

        // Методы операций со всеми нотификаторами реестров
        public void Apply()
        {
            // Applies each registry in Settings order: accounts, positions, orders, then logs.
            foreach (var setting in Settings)
                setting.Apply(true);
        }
        public void Revert(bool isOnFireChange)
        {
            // Reverts each registry and forwards isOnFireChange. As in the other bulk operations,
            // the last argument is always true.
            foreach (var setting in Settings)
                setting.Revert(isOnFireChange, true);
        }
        public void ApplyAndSave()
        {
            // Applies and saves each registry in turn. If one call throws, the registries later in
            // the sequence are not reached.
            foreach (var setting in Settings)
                setting.ApplyAndSave(true);
        }

        #endregion

        #region Реализация реестров
        // Настройки Accounts-Grid
        public GridSettingsRegistry OPTAccount_Grid { get; private set; }
        // Настройки Positions-Grid
        public GridSettingsRegistry OPTPosition_Grid { get; private set; }
        // Настройки Orders-Grid
        public GridSettingsRegistry OPTOrders_Grid { get; private set; }
        // Настройки Logs-Grid
        public GridSettingsRegistry OPTLogs_Grid { get; private set; }
        #endregion

        /// <summary>
        /// A new array is built on every read, so callers cannot add or remove registries from the
        /// set. The order here fixes the order of every bulk operation, and all four entries are
        /// non-null once the constructor has finished.
        /// </summary>
        public IEnumerable<GridSettingsRegistry> Settings
        {
            get
            {
                return new GridSettingsRegistry[]
                {
                    OPTAccount_Grid, OPTPosition_Grid, OPTOrders_Grid, OPTLogs_Grid
                };
            }
        }

        /// <summary>
        /// Releases nothing. The registries stay usable after this call.
        /// </summary>
        public void Dispose()
        {
        }
    }
}
