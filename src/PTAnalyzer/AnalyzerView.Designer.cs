namespace PTAnalyzer
{
    using System;
    using System.Drawing;
    using System.Windows.Forms;
    using Gigasoft.ProEssentials;
    using Gigasoft.ProEssentials.Enums;

    public partial class AnalyzerView
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;

        private Pesgo Pesgo1;
        private Pe3do Pe3do1;
        private PTAControls.PositionListControl positionListControl1;
       
        private ComboBox cbSpreadType;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label labelSymbolError;
        private DevExpress.XtraBars.Docking.DockManager dockManager1;
        private DevExpress.XtraBars.Docking.DockPanel panelSpreadMtx;
        private DevExpress.XtraBars.Docking.ControlContainer dockPanel1_Container;
        private PTAControls.SpreadsMartixControl spreadsMartixControl1;
        private DevExpress.XtraBars.Docking.DockPanel panelPositionsControl;
        private DevExpress.XtraBars.Docking.ControlContainer controlContainer1;
        private DevExpress.XtraBars.Docking.DockPanel panelGraph3D;
        private DevExpress.XtraBars.Docking.ControlContainer controlContainer2;
        private DevExpress.XtraBars.Docking.DockPanel panelGraph2D;
        private DevExpress.XtraBars.Docking.ControlContainer controlContainer3;
        private DevExpress.XtraBars.DefaultBarAndDockingController defaultBarAndDockingController1;
        private DevExpress.XtraBars.Docking.DockPanel panelSettings;
        private DevExpress.XtraBars.Docking.ControlContainer controlContainer4;
        private PTAControls.SettingsControl settingsControl1;
        private PTAControls.UnderlierTickerControl underlierTickerControl1;
        private DevExpress.XtraBars.BarSubItem barSubItemWorkspace;
        private DevExpress.XtraBars.BarSubItem barSubItemView;
        private DevExpress.XtraBars.BarCheckItem barCheckItemSaveOnExit;
        private DevExpress.XtraBars.BarButtonItem barButtonItemSave;
        private DevExpress.XtraBars.BarButtonItem barButtonItemRestore;
        private DevExpress.XtraBars.BarButtonItem barButtonItemDefault;
        private DevExpress.XtraBars.BarStaticItem barStaticItem1;
        private DevExpress.XtraBars.BarStaticItem barStaticItemMessage;
        private DevExpress.XtraBars.Ribbon.RibbonControl ribbonControl1;
        private DevExpress.XtraBars.Ribbon.RibbonPage ribbonPage1;
        private DevExpress.XtraBars.Ribbon.RibbonPageGroup ribbonPageGroup1;
        private DevExpress.XtraBars.BarButtonItem iHelp;
        private DevExpress.XtraBars.Ribbon.RibbonStatusBar ribbonStatusBar1;
        private DevExpress.XtraBars.BarButtonItem barButtonItem2;
        private DevExpress.XtraBars.Docking.DockPanel panelRealPositionsControl;
        private DevExpress.XtraBars.Docking.ControlContainer controlContainer5;
        private PTAControls.RealPositionsListControl realPositionsListControl1;
        private DevExpress.XtraEditors.PanelControl panelUnderlying;
        private DockingHostControl dockingHostControl1;
        private SymbolLookup.SymbolLookupControl symbolLookupControl1;
        private DevExpress.XtraBars.BarButtonItem barButtonItemTestOpen;
        private DevExpress.XtraBars.BarButtonItem barButtonItemTestSave;
        private DevExpress.XtraBars.BarCheckItem barCheckItemTestMode;
        private DevExpress.XtraBars.BarButtonItem barButtonItemTestRun;
        private DevExpress.XtraBars.BarButtonItem barButtonItemTestRunAll;
        private DevExpress.XtraBars.Docking.DockPanel panelOrderBar;
        private DevExpress.XtraBars.Docking.ControlContainer controlContainer6;
        private OrderEntryControls.SpreadOrderControl spreadOrderControl1;
        private System.Windows.Forms.Timer timer1;
        private DevExpress.XtraBars.BarStaticItem barStaticItem2;
        private DevExpress.XtraBars.Ribbon.RibbonPageGroup ribGrpView;
        private DevExpress.XtraBars.BarCheckItem barCkSpreads;
        private DevExpress.XtraBars.BarCheckItem barCk2D;
        private DevExpress.XtraBars.BarCheckItem barCk3D;
        private DevExpress.XtraBars.BarCheckItem barCkThPos;
        private DevExpress.XtraBars.BarCheckItem barCkRPos;
        private DevExpress.XtraBars.BarCheckItem barCkSettings;
        private DevExpress.XtraBars.Docking.AutoHideContainer hideContainerBottom;
        private DevExpress.XtraBars.Docking.DockPanel panelContainer1;
        private DevExpress.XtraBars.Docking.DockPanel panelContainer2;
        private DevExpress.Utils.ImageCollection ribbonImageCollection;
        private DevExpress.XtraBars.Docking.AutoHideContainer hideContainerRight;


        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AnalyzerView));
            this.Pesgo1 = new Gigasoft.ProEssentials.Pesgo();
            this.Pe3do1 = new Gigasoft.ProEssentials.Pe3do();
            this.cbSpreadType = new System.Windows.Forms.ComboBox();
            this.label2 = new System.Windows.Forms.Label();
            this.labelSymbolError = new System.Windows.Forms.Label();
            this.positionListControl1 = new PTAControls.PositionListControl();
            this.ribbonControl1 = new DevExpress.XtraBars.Ribbon.RibbonControl();
            this.ribbonImageCollection = new DevExpress.Utils.ImageCollection();
            this.barSubItemWorkspace = new DevExpress.XtraBars.BarSubItem();
            this.barCheckItemSaveOnExit = new DevExpress.XtraBars.BarCheckItem();
            this.barButtonItemSave = new DevExpress.XtraBars.BarButtonItem();
            this.barButtonItemRestore = new DevExpress.XtraBars.BarButtonItem();
            this.barButtonItemDefault = new DevExpress.XtraBars.BarButtonItem();
            this.barSubItemView = new DevExpress.XtraBars.BarSubItem();
            this.barStaticItemMessage = new DevExpress.XtraBars.BarStaticItem();
            this.barStaticItem1 = new DevExpress.XtraBars.BarStaticItem();
            this.barButtonItem2 = new DevExpress.XtraBars.BarButtonItem();
            this.barButtonItemTestOpen = new DevExpress.XtraBars.BarButtonItem();
            this.barButtonItemTestSave = new DevExpress.XtraBars.BarButtonItem();
            this.barCheckItemTestMode = new DevExpress.XtraBars.BarCheckItem();
            this.barButtonItemTestRun = new DevExpress.XtraBars.BarButtonItem();
            this.barButtonItemTestRunAll = new DevExpress.XtraBars.BarButtonItem();
            this.barStaticItem2 = new DevExpress.XtraBars.BarStaticItem();
            this.barCkSpreads = new DevExpress.XtraBars.BarCheckItem();
            this.barCk2D = new DevExpress.XtraBars.BarCheckItem();
            this.barCk3D = new DevExpress.XtraBars.BarCheckItem();
            this.barCkThPos = new DevExpress.XtraBars.BarCheckItem();
            this.barCkRPos = new DevExpress.XtraBars.BarCheckItem();
            this.barCkSettings = new DevExpress.XtraBars.BarCheckItem();
            this.iHelp = new DevExpress.XtraBars.BarButtonItem();
            this.ribbonPage1 = new DevExpress.XtraBars.Ribbon.RibbonPage();
            this.ribbonPageGroup1 = new DevExpress.XtraBars.Ribbon.RibbonPageGroup();
            this.ribGrpView = new DevExpress.XtraBars.Ribbon.RibbonPageGroup();
            this.ribbonStatusBar1 = new DevExpress.XtraBars.Ribbon.RibbonStatusBar();
            this.dockManager1 = new DevExpress.XtraBars.Docking.DockManager();
            this.hideContainerBottom = new DevExpress.XtraBars.Docking.AutoHideContainer();
            this.panelOrderBar = new DevExpress.XtraBars.Docking.DockPanel();
            this.controlContainer6 = new DevExpress.XtraBars.Docking.ControlContainer();
            this.spreadOrderControl1 = new OrderEntryControls.SpreadOrderControl();
            this.hideContainerRight = new DevExpress.XtraBars.Docking.AutoHideContainer();
            this.panelSettings = new DevExpress.XtraBars.Docking.DockPanel();
            this.controlContainer4 = new DevExpress.XtraBars.Docking.ControlContainer();
            this.settingsControl1 = new PTAControls.SettingsControl();
            this.dockingHostControl1 = new PTAnalyzer.DockingHostControl();
            this.panelContainer1 = new DevExpress.XtraBars.Docking.DockPanel();
            this.panelSpreadMtx = new DevExpress.XtraBars.Docking.DockPanel();
            this.dockPanel1_Container = new DevExpress.XtraBars.Docking.ControlContainer();
            this.spreadsMartixControl1 = new PTAControls.SpreadsMartixControl();
            this.panelGraph2D = new DevExpress.XtraBars.Docking.DockPanel();
            this.controlContainer3 = new DevExpress.XtraBars.Docking.ControlContainer();
            this.panelGraph3D = new DevExpress.XtraBars.Docking.DockPanel();
            this.controlContainer2 = new DevExpress.XtraBars.Docking.ControlContainer();
            this.panelContainer2 = new DevExpress.XtraBars.Docking.DockPanel();
            this.panelPositionsControl = new DevExpress.XtraBars.Docking.DockPanel();
            this.controlContainer1 = new DevExpress.XtraBars.Docking.ControlContainer();
            this.panelRealPositionsControl = new DevExpress.XtraBars.Docking.DockPanel();
            this.controlContainer5 = new DevExpress.XtraBars.Docking.ControlContainer();
            this.realPositionsListControl1 = new PTAControls.RealPositionsListControl();
            this.underlierTickerControl1 = new PTAControls.UnderlierTickerControl();
            this.defaultBarAndDockingController1 = new DevExpress.XtraBars.DefaultBarAndDockingController();
            this.panelUnderlying = new DevExpress.XtraEditors.PanelControl();
            this.symbolLookupControl1 = new SymbolLookup.SymbolLookupControl();
            this.timer1 = new System.Windows.Forms.Timer();
            ((System.ComponentModel.ISupportInitialize)(this.ribbonControl1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ribbonImageCollection)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dockManager1)).BeginInit();
            this.hideContainerBottom.SuspendLayout();
            this.panelOrderBar.SuspendLayout();
            this.controlContainer6.SuspendLayout();
            this.hideContainerRight.SuspendLayout();
            this.panelSettings.SuspendLayout();
            this.controlContainer4.SuspendLayout();
            this.dockingHostControl1.SuspendLayout();
            this.panelContainer1.SuspendLayout();
            this.panelSpreadMtx.SuspendLayout();
            this.dockPanel1_Container.SuspendLayout();
            this.panelGraph2D.SuspendLayout();
            this.controlContainer3.SuspendLayout();
            this.panelGraph3D.SuspendLayout();
            this.controlContainer2.SuspendLayout();
            this.panelContainer2.SuspendLayout();
            this.panelPositionsControl.SuspendLayout();
            this.controlContainer1.SuspendLayout();
            this.panelRealPositionsControl.SuspendLayout();
            this.controlContainer5.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.panelUnderlying)).BeginInit();
            this.panelUnderlying.SuspendLayout();
            this.SuspendLayout();
            // 
            // Pesgo1
            //
            this.Pesgo1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.Pesgo1.ForeColor = Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(128)))));
            this.Pesgo1.Location = new System.Drawing.Point(0, 0);
            this.Pesgo1.Name = "Pesgo1";
            this.Pesgo1.Size = new System.Drawing.Size(1005, 272);
            this.Pesgo1.TabIndex = 0;
            this.Pesgo1.Text = "Pesgo1";
            // 
            // Pe3do1
            // 
            this.Pe3do1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.Pe3do1.ForeColor = Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(128)))));
            this.Pe3do1.Location = new System.Drawing.Point(0, 0);
            this.Pe3do1.Name = "Pe3do1";
            this.Pe3do1.Size = new System.Drawing.Size(1005, 272);
            this.Pe3do1.TabIndex = 7;
            // 
            // cbSpreadType
            // 
            this.cbSpreadType.BackColor = System.Drawing.Color.Black;
            this.cbSpreadType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbSpreadType.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.cbSpreadType.ForeColor = System.Drawing.Color.White;
            this.cbSpreadType.FormattingEnabled = true;
            this.cbSpreadType.Location = new System.Drawing.Point(43, 0);
            this.cbSpreadType.Name = "cbSpreadType";
            this.cbSpreadType.Size = new System.Drawing.Size(100, 21);
            this.cbSpreadType.TabIndex = 12;
            this.cbSpreadType.SelectedIndexChanged += new System.EventHandler(this.cbSpreadType_SelectedIndexChanged);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.ForeColor = System.Drawing.SystemColors.ButtonShadow;
            this.label2.Location = new System.Drawing.Point(8, 4);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(31, 13);
            this.label2.TabIndex = 13;
            this.label2.Text = "Type";
            // 
            // labelSymbolError
            // 
            this.labelSymbolError.AutoSize = true;
            this.labelSymbolError.BackColor = System.Drawing.Color.Black;
            this.labelSymbolError.ForeColor = System.Drawing.Color.White;
            this.labelSymbolError.Location = new System.Drawing.Point(3, 25);
            this.labelSymbolError.Name = "labelSymbolError";
            this.labelSymbolError.Size = new System.Drawing.Size(0, 13);
            this.labelSymbolError.TabIndex = 3;
            // 
            // positionListControl1
            // 
            this.positionListControl1.BackColor = System.Drawing.Color.Black;
            this.positionListControl1.CanSelectLegs = true;
            this.positionListControl1.Dock = DockStyle.Fill;
            this.positionListControl1.Location = new System.Drawing.Point(0, 0);
            this.positionListControl1.MenuManager = this.ribbonControl1;
            this.positionListControl1.Name = "positionListControl1";
            this.positionListControl1.OrderBarLegId = -1;
            this.positionListControl1.OrderBarSpreadId = -1;
            this.positionListControl1.Size = new System.Drawing.Size(496, 200);
            this.positionListControl1.TabIndex = 8;
            // 
            // ribbonControl1
            // 
            this.ribbonControl1.ApplicationButtonText = null;
            this.ribbonControl1.ApplicationIcon = global::PTAnalyzer.Properties.Resources.OptionStationPro;
            this.ribbonControl1.ExpandCollapseItem.Id = 0;
            this.ribbonControl1.ExpandCollapseItem.Name = "";
            this.ribbonControl1.Images = this.ribbonImageCollection;
            this.ribbonControl1.Items.AddRange(new DevExpress.XtraBars.BarItem[] {
            this.ribbonControl1.ExpandCollapseItem,
            this.barSubItemWorkspace,
            this.barSubItemView,
            this.barCheckItemSaveOnExit,
            this.barButtonItemSave,
            this.barButtonItemRestore,
            this.barButtonItemDefault,
            this.barStaticItemMessage,
            this.barStaticItem1,
            this.barButtonItem2,
            this.barButtonItemTestOpen,
            this.barButtonItemTestSave,
            this.barCheckItemTestMode,
            this.barButtonItemTestRun,
            this.barButtonItemTestRunAll,
            this.barStaticItem2,
            this.barCkSpreads,
            this.barCk2D,
            this.barCk3D,
            this.barCkThPos,
            this.barCkRPos,
            this.barCkSettings,
            this.iHelp});
            this.ribbonControl1.Location = new System.Drawing.Point(0, 0);
            this.ribbonControl1.MaxItemId = 28;
            this.ribbonControl1.Name = "ribbonControl1";
            this.ribbonControl1.PageHeaderItemLinks.Add(this.iHelp);
            this.ribbonControl1.Pages.AddRange(new DevExpress.XtraBars.Ribbon.RibbonPage[] {
            this.ribbonPage1});
            this.ribbonControl1.RibbonStyle = DevExpress.XtraBars.Ribbon.RibbonControlStyle.Office2007;
            this.ribbonControl1.ShowExpandCollapseButton = DevExpress.Utils.DefaultBoolean.True;
            this.ribbonControl1.ShowToolbarCustomizeItem = false;
            this.ribbonControl1.Size = new System.Drawing.Size(1028, 149);
            this.ribbonControl1.StatusBar = this.ribbonStatusBar1;
            this.ribbonControl1.Toolbar.ItemLinks.Add(this.barButtonItem2);
            this.ribbonControl1.Toolbar.ShowCustomizeItem = false;
            this.ribbonControl1.ToolbarLocation = DevExpress.XtraBars.Ribbon.RibbonQuickAccessToolbarLocation.Hidden;
            //
            // ribbonImageCollection
            //
            this.ribbonImageCollection.ImageStream = ((DevExpress.Utils.ImageCollectionStreamer)(resources.GetObject("ribbonImageCollection.ImageStream")));
            this.ribbonImageCollection.Images.SetKeyName(0, "Help_16x16.png");
            // 
            // barSubItemWorkspace
            // 
            this.barSubItemWorkspace.Caption = "&Workspace";
            this.barSubItemWorkspace.Id = 0;
            this.barSubItemWorkspace.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.barCheckItemSaveOnExit),
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonItemSave),
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonItemRestore),
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonItemDefault)});
            this.barSubItemWorkspace.Name = "barSubItemWorkspace";
            // 
            // barCheckItemSaveOnExit
            // 
            this.barCheckItemSaveOnExit.Caption = "Save on Exit";
            this.barCheckItemSaveOnExit.Id = 7;
            this.barCheckItemSaveOnExit.Name = "barCheckItemSaveOnExit";
            this.barCheckItemSaveOnExit.CheckedChanged += new DevExpress.XtraBars.ItemClickEventHandler(this.BarCheckItemSaveOnExitCheckedChanged);
            // 
            // barButtonItemSave
            // 
            this.barButtonItemSave.Caption = "Save";
            this.barButtonItemSave.Id = 8;
            this.barButtonItemSave.Name = "barButtonItemSave";
            this.barButtonItemSave.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.BarButtonItemSaveItemClick);
            // 
            // barButtonItemRestore
            // 
            this.barButtonItemRestore.Caption = "Load Last Saved";
            this.barButtonItemRestore.Id = 9;
            this.barButtonItemRestore.Name = "barButtonItemRestore";
            this.barButtonItemRestore.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.BarButtonItemRestoreItemClick);
            // 
            // barButtonItemDefault
            // 
            this.barButtonItemDefault.Caption = "Reset To Default";
            this.barButtonItemDefault.Id = 10;
            this.barButtonItemDefault.Name = "barButtonItemDefault";
            this.barButtonItemDefault.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.BarButtonItemDefaultItemClick);
            // 
            // barSubItemView
            // 
            this.barSubItemView.Caption = "&View";
            this.barSubItemView.Id = 1;
            this.barSubItemView.Name = "barSubItemView";
            // 
            // barStaticItemMessage
            // 
            this.barStaticItemMessage.Id = 12;
            this.barStaticItemMessage.Name = "barStaticItemMessage";
            this.barStaticItemMessage.TextAlignment = System.Drawing.StringAlignment.Near;
            this.barStaticItemMessage.Width = 750;
            // 
            // barStaticItem1
            // 
            this.barStaticItem1.Id = 11;
            this.barStaticItem1.Name = "barStaticItem1";
            this.barStaticItem1.TextAlignment = System.Drawing.StringAlignment.Near;
            // 
            // barButtonItem2
            // 
            this.barButtonItem2.Caption = "Connection";
            this.barButtonItem2.Id = 7;
            this.barButtonItem2.Name = "barButtonItem2";
            this.barButtonItem2.Visibility = DevExpress.XtraBars.BarItemVisibility.Never;
            //
            // barButtonItemTestOpen
            //
            this.barButtonItemTestOpen.Caption = "Open";
            this.barButtonItemTestOpen.Id = 9;
            this.barButtonItemTestOpen.Name = "barButtonItemTestOpen";
            // 
            // barButtonItemTestSave
            //
            this.barButtonItemTestSave.Caption = "Save";
            this.barButtonItemTestSave.Id = 10;
            this.barButtonItemTestSave.Name = "barButtonItemTestSave";
            //
            // barCheckItemTestMode
            // 
            this.barCheckItemTestMode.Caption = "Test Mode";
            this.barCheckItemTestMode.Id = 11;
            this.barCheckItemTestMode.Name = "barCheckItemTestMode";
            // 
            // barButtonItemTestRun
            // 
            this.barButtonItemTestRun.Caption = "Run";
            this.barButtonItemTestRun.Id = 12;
            this.barButtonItemTestRun.Name = "barButtonItemTestRun";
            // 
            // barButtonItemTestRunAll
            // 
            this.barButtonItemTestRunAll.Caption = "Run All";
            this.barButtonItemTestRunAll.Id = 13;
            this.barButtonItemTestRunAll.Name = "barButtonItemTestRunAll";
            //
            // barStaticItem2
            // 
            this.barStaticItem2.Alignment = DevExpress.XtraBars.BarItemLinkAlignment.Right;
            this.barStaticItem2.Caption = "Connection";
            this.barStaticItem2.Id = 17;
            this.barStaticItem2.Name = "barStaticItem2";
            this.barStaticItem2.TextAlignment = System.Drawing.StringAlignment.Near;
            // 
            // barCkSpreads
            // 
            this.barCkSpreads.Caption = "Option Chains";
            this.barCkSpreads.Checked = true;
            this.barCkSpreads.Id = 21;
            this.barCkSpreads.Name = "barCkSpreads";
            this.barCkSpreads.Tag = "1";
            this.barCkSpreads.Visibility = DevExpress.XtraBars.BarItemVisibility.Never;
            this.barCkSpreads.CheckedChanged += new DevExpress.XtraBars.ItemClickEventHandler(this.CheckedChanged);
            // 
            // barCk2D
            // 
            this.barCk2D.Caption = "2D Graph";
            this.barCk2D.Checked = true;
            this.barCk2D.Id = 22;
            this.barCk2D.Name = "barCk2D";
            this.barCk2D.Tag = "2";
            this.barCk2D.CheckedChanged += new DevExpress.XtraBars.ItemClickEventHandler(this.CheckedChanged);
            // 
            // barCk3D
            // 
            this.barCk3D.Caption = "3D Graph";
            this.barCk3D.Checked = true;
            this.barCk3D.Id = 23;
            this.barCk3D.Name = "barCk3D";
            this.barCk3D.Tag = "3";
            this.barCk3D.CheckedChanged += new DevExpress.XtraBars.ItemClickEventHandler(this.CheckedChanged);
            // 
            // barCkThPos
            // 
            this.barCkThPos.Caption = "Theoretical Positions";
            this.barCkThPos.Checked = true;
            this.barCkThPos.Id = 24;
            this.barCkThPos.Name = "barCkThPos";
            this.barCkThPos.Tag = "4";
            this.barCkThPos.CheckedChanged += new DevExpress.XtraBars.ItemClickEventHandler(this.CheckedChanged);
            // 
            // barCkRPos
            // 
            this.barCkRPos.Caption = "Real Positions";
            this.barCkRPos.Checked = true;
            this.barCkRPos.Id = 25;
            this.barCkRPos.Name = "barCkRPos";
            this.barCkRPos.Tag = "5";
            this.barCkRPos.CheckedChanged += new DevExpress.XtraBars.ItemClickEventHandler(this.CheckedChanged);
            // 
            // barCkSettings
            // 
            this.barCkSettings.Caption = "Settings";
            this.barCkSettings.Checked = true;
            this.barCkSettings.Id = 26;
            this.barCkSettings.Name = "barCkSettings";
            this.barCkSettings.Tag = "6";
            this.barCkSettings.CheckedChanged += new DevExpress.XtraBars.ItemClickEventHandler(this.CheckedChanged);
            // 
            // iHelp
            // 
            this.iHelp.Caption = "Help";
            this.iHelp.Description = "OptionStation Pro Help.";
            this.iHelp.Hint = "Displays OptionStation Pro Help.";
            this.iHelp.Id = 27;
            this.iHelp.ImageIndex = 0;
            this.iHelp.LargeImageIndex = 0;
            this.iHelp.Name = "iHelp";
            this.iHelp.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.iHelp_ItemClick);
            // 
            //  ribbonPage1
            // 
            this.ribbonPage1.Groups.AddRange(new DevExpress.XtraBars.Ribbon.RibbonPageGroup[] {
            this.ribbonPageGroup1,
            this.ribGrpView});
            this.ribbonPage1.Name = "ribbonPage1";
            this.ribbonPage1.Text = "Home";
            //
            // ribbonPageGroup1
            //
            this.ribbonPageGroup1.ItemLinks.Add(this.barButtonItemSave);
            this.ribbonPageGroup1.ItemLinks.Add(this.barCheckItemSaveOnExit);
            this.ribbonPageGroup1.ItemLinks.Add(this.barButtonItemRestore, true);
            this.ribbonPageGroup1.ItemLinks.Add(this.barButtonItemDefault);
            this.ribbonPageGroup1.Name = "ribbonPageGroup1";
            this.ribbonPageGroup1.Text = "Layout";
            //
            // ribGrpView
            //
            this.ribGrpView.ItemLinks.Add(this.barCkSpreads);
            this.ribGrpView.ItemLinks.Add(this.barCk2D);
            this.ribGrpView.ItemLinks.Add(this.barCk3D);
            this.ribGrpView.ItemLinks.Add(this.barCkThPos);
            this.ribGrpView.ItemLinks.Add(this.barCkRPos);
            this.ribGrpView.ItemLinks.Add(this.barCkSettings);
            this.ribGrpView.Name = "ribGrpView";
            this.ribGrpView.Text = "View";
            // 
            // ribbonStatusBar1
            // 
            this.ribbonStatusBar1.ItemLinks.Add(this.barStaticItemMessage);
            this.ribbonStatusBar1.ItemLinks.Add(this.barStaticItem1);
            this.ribbonStatusBar1.ItemLinks.Add(this.barStaticItem2);
            this.ribbonStatusBar1.Location = new System.Drawing.Point(0, 752);
            this.ribbonStatusBar1.Name = "ribbonStatusBar1";
            this.ribbonStatusBar1.Ribbon = this.ribbonControl1;
            this.ribbonStatusBar1.Size = new System.Drawing.Size(1028, 23);
            //
            // dockManager1
            //
            this.dockManager1.AutoHideContainers.AddRange(new DevExpress.XtraBars.Docking.AutoHideContainer[] {
            this.hideContainerBottom,
            this.hideContainerRight});
            this.dockManager1.DockingOptions.ShowCaptionImage = true;
            this.dockManager1.Form = this.dockingHostControl1;
            this.dockManager1.LayoutVersion = "1";
            this.dockManager1.RootPanels.AddRange(new DevExpress.XtraBars.Docking.DockPanel[] {
            this.panelContainer2,
            this.panelContainer1});
            this.dockManager1.TopZIndexControls.AddRange(new string[] {
            "DevExpress.XtraBars.BarDockControl",
            "DevExpress.XtraBars.StandaloneBarDockControl",
            "System.Windows.Forms.StatusBar",
            "DevExpress.XtraBars.Ribbon.RibbonStatusBar",
            "DevExpress.XtraBars.Ribbon.RibbonControl"});
            this.dockManager1.ActivePanelChanged += new DevExpress.XtraBars.Docking.ActivePanelChangedEventHandler(this.DockManager1ActivePanelChanged);
            this.dockManager1.StartDocking += new DevExpress.XtraBars.Docking.DockPanelCancelEventHandler(this.dockManager1_StartDocking);
            this.dockManager1.EndDocking += new DevExpress.XtraBars.Docking.EndDockingEventHandler(this.dockManager1_EndDocking);
            // 
            // hideContainerBottom
            // 
            this.hideContainerBottom.BackColor = System.Drawing.Color.DarkGray;
            this.hideContainerBottom.Controls.Add(this.panelOrderBar);
            this.hideContainerBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.hideContainerBottom.Location = new System.Drawing.Point(0, 541);
            this.hideContainerBottom.Name = "hideContainerBottom";
            this.hideContainerBottom.Size = new System.Drawing.Size(1011, 19);
            // 
            // panelOrderBar
            // 
            this.panelOrderBar.Controls.Add(this.controlContainer6);
            this.panelOrderBar.Dock = DevExpress.XtraBars.Docking.DockingStyle.Bottom;
            this.panelOrderBar.ID = new Guid("d7ff745d-76d9-4383-9a15-31880f0791dc");
            this.panelOrderBar.Location = new System.Drawing.Point(0, 0);
            this.panelOrderBar.Name = "panelOrderBar";
            this.panelOrderBar.Options.AllowDockFill = false;
            this.panelOrderBar.Options.AllowDockLeft = false;
            this.panelOrderBar.Options.AllowDockRight = false;
            this.panelOrderBar.Options.AllowFloating = false;
            this.panelOrderBar.Options.FloatOnDblClick = false;
            this.panelOrderBar.Options.ShowCloseButton = false;
            this.panelOrderBar.Options.ShowMaximizeButton = false;
            this.panelOrderBar.OriginalSize = new System.Drawing.Size(200, 68);
            this.panelOrderBar.SavedDock = DevExpress.XtraBars.Docking.DockingStyle.Bottom;
            this.panelOrderBar.SavedIndex = 0;
            this.panelOrderBar.Size = new System.Drawing.Size(969, 68);
            this.panelOrderBar.TabsPosition = DevExpress.XtraBars.Docking.TabsPosition.Top;
            this.panelOrderBar.Text = "OrderBar";
            this.panelOrderBar.Visibility = DevExpress.XtraBars.Docking.DockVisibility.AutoHide;
            // 
            // controlContainer6
            // 
            this.controlContainer6.Controls.Add(this.spreadOrderControl1);
            this.controlContainer6.Location = new System.Drawing.Point(3, 20);
            this.controlContainer6.Name = "controlContainer6";
            this.controlContainer6.Size = new System.Drawing.Size(963, 45);
            this.controlContainer6.TabIndex = 0;
            // 
            // spreadOrderControl1
            // 
            this.spreadOrderControl1.Appearance.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
            this.spreadOrderControl1.Dock = DockStyle.Fill;
            this.spreadOrderControl1.Location = new System.Drawing.Point(0, 0);
            this.spreadOrderControl1.LookAndFeel.SkinName = "MySkin_Dark Side1";
            this.spreadOrderControl1.LookAndFeel.UseDefaultLookAndFeel = false;
            this.spreadOrderControl1.Name = "spreadOrderControl1";
            this.spreadOrderControl1.Size = new System.Drawing.Size(963, 45);
            this.spreadOrderControl1.TabIndex = 0;
            // 
            // hideContainerRight
            // 
            this.hideContainerRight.BackColor = System.Drawing.Color.DarkGray;
            this.hideContainerRight.Controls.Add(this.panelSettings);
            this.hideContainerRight.Dock = DockStyle.Right;
            this.hideContainerRight.Location = new System.Drawing.Point(1011, 0);
            this.hideContainerRight.Name = "hideContainerRight";
            this.hideContainerRight.Size = new System.Drawing.Size(19, 560);
            // 
            // panelSettings
            // 
            this.panelSettings.Controls.Add(this.controlContainer4);
            this.panelSettings.Dock = DevExpress.XtraBars.Docking.DockingStyle.Right;
            this.panelSettings.FloatSize = new System.Drawing.Size(240, 600);
            this.panelSettings.ID = new Guid("e36d7a82-f004-4542-943b-8803605b361f");
            this.panelSettings.Location = new System.Drawing.Point(0, 0);
            this.panelSettings.Name = "panelSettings";
            this.panelSettings.OriginalSize = new System.Drawing.Size(326, 413);
            this.panelSettings.SavedDock = DevExpress.XtraBars.Docking.DockingStyle.Right;
            this.panelSettings.SavedIndex = 1;
            this.panelSettings.Size = new System.Drawing.Size(326, 541);
            this.panelSettings.Text = "Settings";
            this.panelSettings.Visibility = DevExpress.XtraBars.Docking.DockVisibility.AutoHide;
            // 
            // controlContainer4
            // 
            this.controlContainer4.Controls.Add(this.settingsControl1);
            this.controlContainer4.Location = new System.Drawing.Point(3, 20);
            this.controlContainer4.Name = "controlContainer4";
            this.controlContainer4.Size = new System.Drawing.Size(320, 518);
            this.controlContainer4.TabIndex = 0;
            // 
            // settingsControl1
            // 
            this.settingsControl1.Dock = DockStyle.Fill;
            this.settingsControl1.Location = new System.Drawing.Point(0, 0);
            this.settingsControl1.MenuManager = this.ribbonControl1;
            this.settingsControl1.Name = "settingsControl1";
            this.settingsControl1.Size = new System.Drawing.Size(320, 518);
            this.settingsControl1.TabIndex = 0;
            
            // 
            // dockingHostControl1
            //
            this.dockingHostControl1.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom)
            | AnchorStyles.Left) 
            | AnchorStyles.Right)));
            this.dockingHostControl1.Appearance.BackColor = System.Drawing.Color.DarkGray;
            this.dockingHostControl1.Appearance.Options.UseBackColor = true;
            this.dockingHostControl1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.dockingHostControl1.Controls.Add(this.panelContainer1);
            this.dockingHostControl1.Controls.Add(this.panelContainer2);
            this.dockingHostControl1.Controls.Add(this.hideContainerBottom);
            this.dockingHostControl1.Controls.Add(this.hideContainerRight);
            this.dockingHostControl1.Location = new System.Drawing.Point(0, 189);
            this.dockingHostControl1.LookAndFeel.SkinName = "MySkin_Dark Side1";
            this.dockingHostControl1.LookAndFeel.UseDefaultLookAndFeel = false;
            this.dockingHostControl1.Name = "dockingHostControl1";
            this.dockingHostControl1.Size = new System.Drawing.Size(1030, 560);
            this.dockingHostControl1.TabIndex = 0;
            this.dockingHostControl1.TabStop = false;
            // 
            // panelContainer1
            // 
            this.panelContainer1.ActiveChild = this.panelSpreadMtx;
            this.panelContainer1.Controls.Add(this.panelSpreadMtx);
            this.panelContainer1.Controls.Add(this.panelGraph2D);
            this.panelContainer1.Controls.Add(this.panelGraph3D);
            this.panelContainer1.Dock = DevExpress.XtraBars.Docking.DockingStyle.Fill;
            this.panelContainer1.FloatSize = new System.Drawing.Size(775, 484);
            this.panelContainer1.FloatVertical = true;
            this.panelContainer1.ID = new Guid("0c29b343-8faf-4c4c-b463-040dd1a19be2");
            this.panelContainer1.Location = new System.Drawing.Point(0, 0);
            this.panelContainer1.Name = "panelContainer1";
            this.panelContainer1.Options.AllowDockBottom = false;
            this.panelContainer1.Options.AllowDockLeft = false;
            this.panelContainer1.Options.AllowDockRight = false;
            this.panelContainer1.Options.AllowFloating = false;
            this.panelContainer1.Options.FloatOnDblClick = false;
            this.panelContainer1.Options.ShowAutoHideButton = false;
            this.panelContainer1.Options.ShowCloseButton = false;
            this.panelContainer1.Options.ShowMaximizeButton = false;
            this.panelContainer1.OriginalSize = new System.Drawing.Size(704, 318);
            this.panelContainer1.Size = new System.Drawing.Size(1011, 318);
            this.panelContainer1.Tabbed = true;
            this.panelContainer1.Text = "panelContainer1";
            // 
            // panelSpreadMtx
            // 
            this.panelSpreadMtx.Appearance.BackColor = System.Drawing.Color.Black;
            this.panelSpreadMtx.Appearance.Options.UseBackColor = true;
            this.panelSpreadMtx.Controls.Add(this.dockPanel1_Container);
            this.panelSpreadMtx.Dock = DevExpress.XtraBars.Docking.DockingStyle.Fill;
            this.panelSpreadMtx.FloatSize = new System.Drawing.Size(775, 484);
            this.panelSpreadMtx.FloatVertical = true;
            this.panelSpreadMtx.ID = new Guid("10f69ef5-da31-4ca9-bb50-2c03848f1dcf");
            this.panelSpreadMtx.Location = new System.Drawing.Point(3, 20);
            this.panelSpreadMtx.Name = "panelSpreadMtx";
            this.panelSpreadMtx.Options.AllowDockBottom = false;
            this.panelSpreadMtx.Options.AllowDockLeft = false;
            this.panelSpreadMtx.Options.AllowDockRight = false;
            this.panelSpreadMtx.Options.AllowDockTop = false;
            this.panelSpreadMtx.Options.AllowFloating = false;
            this.panelSpreadMtx.Options.FloatOnDblClick = false;
            this.panelSpreadMtx.Options.ShowAutoHideButton = false;
            this.panelSpreadMtx.Options.ShowCloseButton = false;
            this.panelSpreadMtx.Options.ShowMaximizeButton = false;
            this.panelSpreadMtx.OriginalSize = new System.Drawing.Size(698, 272);
            this.panelSpreadMtx.Size = new System.Drawing.Size(1005, 272);
            this.panelSpreadMtx.Text = "Option Chains";
            // 
            // dockPanel1_Container
            // 
            this.dockPanel1_Container.Controls.Add(this.label2);
            this.dockPanel1_Container.Controls.Add(this.spreadsMartixControl1);
            this.dockPanel1_Container.Controls.Add(this.cbSpreadType);
            this.dockPanel1_Container.Location = new System.Drawing.Point(0, 0);
            this.dockPanel1_Container.Name = "dockPanel1_Container";
            this.dockPanel1_Container.Size = new System.Drawing.Size(1005, 272);
            this.dockPanel1_Container.TabIndex = 0;
            // 
            // spreadsMartixControl1
            // 
            this.spreadsMartixControl1.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom)
            | AnchorStyles.Left) 
            | AnchorStyles.Right)));
            this.spreadsMartixControl1.DataSet = null;
            this.spreadsMartixControl1.Location = new System.Drawing.Point(0, 25);
            this.spreadsMartixControl1.MenuManager = this.ribbonControl1;
            this.spreadsMartixControl1.Name = "spreadsMartixControl1";
            this.spreadsMartixControl1.Size = new System.Drawing.Size(1005, 245);
            this.spreadsMartixControl1.TabIndex = 16;
            this.spreadsMartixControl1.UnderlyingPrice = 0D;
            // 
            // panelGraph2D
            // 
            this.panelGraph2D.Appearance.BackColor = System.Drawing.Color.Black;
            this.panelGraph2D.Appearance.Options.UseBackColor = true;
            this.panelGraph2D.Controls.Add(this.controlContainer3);
            this.panelGraph2D.Dock = DevExpress.XtraBars.Docking.DockingStyle.Fill;
            this.panelGraph2D.FloatSize = new System.Drawing.Size(600, 353);
            this.panelGraph2D.FloatVertical = true;
            this.panelGraph2D.ID = new Guid("e7f0a646-d63e-4362-81a8-587def5444b0");
            this.panelGraph2D.Location = new System.Drawing.Point(3, 20);
            this.panelGraph2D.Name = "panelGraph2D";
            this.panelGraph2D.OriginalSize = new System.Drawing.Size(698, 272);
            this.panelGraph2D.Size = new System.Drawing.Size(1005, 272);
            this.panelGraph2D.Text = "2D Graph";
            // 
            // controlContainer3
            // 
            this.controlContainer3.Controls.Add(this.Pesgo1);
            this.controlContainer3.Location = new System.Drawing.Point(0, 0);
            this.controlContainer3.Name = "controlContainer3";
            this.controlContainer3.Size = new System.Drawing.Size(1005, 272);
            this.controlContainer3.TabIndex = 0;
            // 
            // panelGraph3D
            // 
            this.panelGraph3D.Appearance.BackColor = System.Drawing.Color.Black;
            this.panelGraph3D.Appearance.BackColor2 = System.Drawing.Color.Black;
            this.panelGraph3D.Appearance.BorderColor = System.Drawing.Color.Transparent;
            this.panelGraph3D.Appearance.ForeColor = System.Drawing.Color.Black;
            this.panelGraph3D.Appearance.Options.UseBackColor = true;
            this.panelGraph3D.Appearance.Options.UseBorderColor = true;
            this.panelGraph3D.Appearance.Options.UseForeColor = true;
            this.panelGraph3D.Controls.Add(this.controlContainer2);
            this.panelGraph3D.Dock = DevExpress.XtraBars.Docking.DockingStyle.Fill;
            this.panelGraph3D.FloatSize = new System.Drawing.Size(600, 353);
            this.panelGraph3D.ID = new Guid("546b7047-5e35-4aef-8668-889a706acc08");
            this.panelGraph3D.Location = new System.Drawing.Point(3, 20);
            this.panelGraph3D.Name = "panelGraph3D";
            this.panelGraph3D.OriginalSize = new System.Drawing.Size(698, 272);
            this.panelGraph3D.Size = new System.Drawing.Size(1005, 272);
            this.panelGraph3D.Text = "3D Graph";
            // 
            // controlContainer2
            // 
            this.controlContainer2.Controls.Add(this.Pe3do1);
            this.controlContainer2.Location = new System.Drawing.Point(0, 0);
            this.controlContainer2.Name = "controlContainer2";
            this.controlContainer2.Size = new System.Drawing.Size(1005, 272);
            this.controlContainer2.TabIndex = 0;
            // 
            // panelContainer2
            // 
            this.panelContainer2.Controls.Add(this.panelPositionsControl);
            this.panelContainer2.Controls.Add(this.panelRealPositionsControl);
            this.panelContainer2.Dock = DevExpress.XtraBars.Docking.DockingStyle.Bottom;
            this.panelContainer2.FloatSize = new System.Drawing.Size(540, 300);
            this.panelContainer2.FloatVertical = true;
            this.panelContainer2.ID = new Guid("b8efb187-c386-462b-b5a1-079693328357");
            this.panelContainer2.Location = new System.Drawing.Point(0, 318);
            this.panelContainer2.Name = "panelContainer2";
            this.panelContainer2.OriginalSize = new System.Drawing.Size(483, 223);
            this.panelContainer2.Size = new System.Drawing.Size(1011, 223);
            this.panelContainer2.Text = "panelContainer2";
            // 
            // panelPositionsControl
            // 
            this.panelPositionsControl.Appearance.BackColor = System.Drawing.Color.Black;
            this.panelPositionsControl.Appearance.Options.UseBackColor = true;
            this.panelPositionsControl.Controls.Add(this.controlContainer1);
            this.panelPositionsControl.Dock = DevExpress.XtraBars.Docking.DockingStyle.Fill;
            this.panelPositionsControl.FloatSize = new System.Drawing.Size(540, 300);
            this.panelPositionsControl.ID = new Guid("731931e1-ebe0-42e3-b14f-a3c7e31bb11b");
            this.panelPositionsControl.Location = new System.Drawing.Point(0, 0);
            this.panelPositionsControl.Name = "panelPositionsControl";
            this.panelPositionsControl.OriginalSize = new System.Drawing.Size(512, 223);
            this.panelPositionsControl.Size = new System.Drawing.Size(502, 223);
            this.panelPositionsControl.Text = "Theoretical Positions";
            // 
            // controlContainer1
            // 
            this.controlContainer1.Controls.Add(this.positionListControl1);
            this.controlContainer1.Location = new System.Drawing.Point(3, 20);
            this.controlContainer1.Name = "controlContainer1";
            this.controlContainer1.Size = new System.Drawing.Size(496, 200);
            this.controlContainer1.TabIndex = 0;
            // 
            // panelRealPositionsControl
            // 
            this.panelRealPositionsControl.Controls.Add(this.controlContainer5);
            this.panelRealPositionsControl.Dock = DevExpress.XtraBars.Docking.DockingStyle.Fill;
            this.panelRealPositionsControl.FloatSize = new System.Drawing.Size(540, 300);
            this.panelRealPositionsControl.FloatVertical = true;
            this.panelRealPositionsControl.ID = new Guid("c0cf0ce2-1a95-4cbb-96fd-10fc59dbc663");
            this.panelRealPositionsControl.Location = new System.Drawing.Point(502, 0);
            this.panelRealPositionsControl.Name = "panelRealPositionsControl";
            this.panelRealPositionsControl.OriginalSize = new System.Drawing.Size(518, 223);
            this.panelRealPositionsControl.Size = new System.Drawing.Size(509, 223);
            this.panelRealPositionsControl.Text = "Real Positions";
            // 
            // controlContainer5
            // 
            this.controlContainer5.Controls.Add(this.realPositionsListControl1);
            this.controlContainer5.Location = new System.Drawing.Point(3, 20);
            this.controlContainer5.Name = "controlContainer5";
            this.controlContainer5.Size = new System.Drawing.Size(503, 200);
            this.controlContainer5.TabIndex = 0;
            // 
            // realPositionsListControl1
            // 
            this.realPositionsListControl1.DataSet = null;
            this.realPositionsListControl1.Dock = DockStyle.Fill;
            this.realPositionsListControl1.Location = new System.Drawing.Point(0, 0);
            this.realPositionsListControl1.Name = "realPositionsListControl1";
            this.realPositionsListControl1.OrderBarLegId = -1L;
            this.realPositionsListControl1.Size = new System.Drawing.Size(503, 200);
            this.realPositionsListControl1.TabIndex = 0;
            // 
            // underlierTickerControl1
            // 
            this.underlierTickerControl1.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom)
            | AnchorStyles.Left) 
            | AnchorStyles.Right)));
            this.underlierTickerControl1.DataSet = null;
            this.underlierTickerControl1.Location = new System.Drawing.Point(178, 0);
            this.underlierTickerControl1.MenuManager = this.ribbonControl1;
            this.underlierTickerControl1.Name = "underlierTickerControl1";
            this.underlierTickerControl1.Size = new System.Drawing.Size(852, 40);
            this.underlierTickerControl1.TabIndex = 1;
            // 
            // defaultBarAndDockingController1
            // 
            // 
            // defaultBarAndDockingController1.Controller
            // 
            this.defaultBarAndDockingController1.Controller.AppearancesBar.Bar.BackColor = System.Drawing.Color.Black;
            this.defaultBarAndDockingController1.Controller.AppearancesBar.Bar.BackColor2 = System.Drawing.Color.Gray;
            this.defaultBarAndDockingController1.Controller.AppearancesBar.Bar.ForeColor = System.Drawing.Color.White;
            this.defaultBarAndDockingController1.Controller.AppearancesBar.Bar.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
            this.defaultBarAndDockingController1.Controller.AppearancesBar.Bar.Options.UseBackColor = true;
            this.defaultBarAndDockingController1.Controller.AppearancesBar.Bar.Options.UseForeColor = true;
            this.defaultBarAndDockingController1.Controller.AppearancesBar.Bar.Options.UseTextOptions = true;
            this.defaultBarAndDockingController1.Controller.AppearancesBar.Bar.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.defaultBarAndDockingController1.Controller.AppearancesBar.Dock.BackColor = System.Drawing.Color.Black;
            this.defaultBarAndDockingController1.Controller.AppearancesBar.Dock.ForeColor = System.Drawing.Color.Green;
            this.defaultBarAndDockingController1.Controller.AppearancesBar.Dock.Options.UseBackColor = true;
            this.defaultBarAndDockingController1.Controller.AppearancesBar.Dock.Options.UseForeColor = true;
            this.defaultBarAndDockingController1.Controller.AppearancesBar.MainMenu.BackColor = System.Drawing.Color.Black;
            this.defaultBarAndDockingController1.Controller.AppearancesBar.MainMenu.BackColor2 = System.Drawing.Color.DimGray;
            this.defaultBarAndDockingController1.Controller.AppearancesBar.MainMenu.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(192)))), ((int)(((byte)(192)))));
            this.defaultBarAndDockingController1.Controller.AppearancesBar.MainMenu.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.defaultBarAndDockingController1.Controller.AppearancesBar.MainMenu.ForeColor = System.Drawing.Color.White;
            this.defaultBarAndDockingController1.Controller.AppearancesBar.MainMenu.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
            this.defaultBarAndDockingController1.Controller.AppearancesBar.MainMenu.Options.UseBackColor = true;
            this.defaultBarAndDockingController1.Controller.AppearancesBar.MainMenu.Options.UseBorderColor = true;
            this.defaultBarAndDockingController1.Controller.AppearancesBar.MainMenu.Options.UseFont = true;
            this.defaultBarAndDockingController1.Controller.AppearancesBar.MainMenu.Options.UseForeColor = true;
            this.defaultBarAndDockingController1.Controller.AppearancesBar.StatusBar.BackColor = System.Drawing.Color.Black;
            this.defaultBarAndDockingController1.Controller.AppearancesBar.StatusBar.BackColor2 = System.Drawing.Color.FromArgb(((int)(((byte)(64)))), ((int)(((byte)(64)))), ((int)(((byte)(0)))));
            this.defaultBarAndDockingController1.Controller.AppearancesBar.StatusBar.ForeColor = System.Drawing.Color.White;
            this.defaultBarAndDockingController1.Controller.AppearancesBar.StatusBar.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
            this.defaultBarAndDockingController1.Controller.AppearancesBar.StatusBar.Options.UseBackColor = true;
            this.defaultBarAndDockingController1.Controller.AppearancesBar.StatusBar.Options.UseForeColor = true;
            this.defaultBarAndDockingController1.Controller.AppearancesBar.SubMenu.Menu.BackColor = System.Drawing.Color.Silver;
            this.defaultBarAndDockingController1.Controller.AppearancesBar.SubMenu.Menu.ForeColor = System.Drawing.Color.Black;
            this.defaultBarAndDockingController1.Controller.AppearancesBar.SubMenu.Menu.Options.UseBackColor = true;
            this.defaultBarAndDockingController1.Controller.AppearancesBar.SubMenu.Menu.Options.UseForeColor = true;
            this.defaultBarAndDockingController1.Controller.AppearancesBar.SubMenu.MenuBar.BackColor = System.Drawing.Color.Silver;
            this.defaultBarAndDockingController1.Controller.AppearancesBar.SubMenu.MenuBar.ForeColor = System.Drawing.Color.Black;
            this.defaultBarAndDockingController1.Controller.AppearancesBar.SubMenu.MenuBar.Options.UseBackColor = true;
            this.defaultBarAndDockingController1.Controller.AppearancesBar.SubMenu.MenuBar.Options.UseForeColor = true;
            this.defaultBarAndDockingController1.Controller.AppearancesBar.SubMenu.MenuCaption.BackColor = System.Drawing.Color.Black;
            this.defaultBarAndDockingController1.Controller.AppearancesBar.SubMenu.MenuCaption.ForeColor = System.Drawing.Color.White;
            this.defaultBarAndDockingController1.Controller.AppearancesBar.SubMenu.MenuCaption.Options.UseBackColor = true;
            this.defaultBarAndDockingController1.Controller.AppearancesBar.SubMenu.MenuCaption.Options.UseForeColor = true;
            this.defaultBarAndDockingController1.Controller.AppearancesBar.SubMenu.SideStrip.BackColor = System.Drawing.Color.DarkGray;
            this.defaultBarAndDockingController1.Controller.AppearancesBar.SubMenu.SideStrip.BackColor2 = System.Drawing.Color.Silver;
            this.defaultBarAndDockingController1.Controller.AppearancesBar.SubMenu.SideStrip.ForeColor = System.Drawing.Color.White;
            this.defaultBarAndDockingController1.Controller.AppearancesBar.SubMenu.SideStrip.Options.UseBackColor = true;
            this.defaultBarAndDockingController1.Controller.AppearancesBar.SubMenu.SideStrip.Options.UseForeColor = true;
            this.defaultBarAndDockingController1.Controller.AppearancesBar.SubMenu.SideStripNonRecent.BackColor = System.Drawing.Color.Black;
            this.defaultBarAndDockingController1.Controller.AppearancesBar.SubMenu.SideStripNonRecent.ForeColor = System.Drawing.Color.White;
            this.defaultBarAndDockingController1.Controller.AppearancesBar.SubMenu.SideStripNonRecent.Options.UseBackColor = true;
            this.defaultBarAndDockingController1.Controller.AppearancesBar.SubMenu.SideStripNonRecent.Options.UseForeColor = true;
            this.defaultBarAndDockingController1.Controller.AppearancesDocking.ActiveTab.BackColor = System.Drawing.Color.Black;
            this.defaultBarAndDockingController1.Controller.AppearancesDocking.ActiveTab.BackColor2 = System.Drawing.Color.Gray;
            this.defaultBarAndDockingController1.Controller.AppearancesDocking.ActiveTab.BorderColor = System.Drawing.Color.Black;
            this.defaultBarAndDockingController1.Controller.AppearancesDocking.ActiveTab.Font = new System.Drawing.Font("Tahoma", 8.25F, ((System.Drawing.FontStyle)((System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Italic))));
            this.defaultBarAndDockingController1.Controller.AppearancesDocking.ActiveTab.ForeColor = System.Drawing.Color.Gold;
            this.defaultBarAndDockingController1.Controller.AppearancesDocking.ActiveTab.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
            this.defaultBarAndDockingController1.Controller.AppearancesDocking.ActiveTab.Options.UseBackColor = true;
            this.defaultBarAndDockingController1.Controller.AppearancesDocking.ActiveTab.Options.UseBorderColor = true;
            this.defaultBarAndDockingController1.Controller.AppearancesDocking.ActiveTab.Options.UseFont = true;
            this.defaultBarAndDockingController1.Controller.AppearancesDocking.ActiveTab.Options.UseForeColor = true;
            this.defaultBarAndDockingController1.Controller.AppearancesDocking.FloatFormCaption.BackColor = System.Drawing.Color.Black;
            this.defaultBarAndDockingController1.Controller.AppearancesDocking.FloatFormCaption.BackColor2 = System.Drawing.Color.Gray;
            this.defaultBarAndDockingController1.Controller.AppearancesDocking.FloatFormCaption.BorderColor = System.Drawing.Color.Black;
            this.defaultBarAndDockingController1.Controller.AppearancesDocking.FloatFormCaption.ForeColor = System.Drawing.Color.Gold;
            this.defaultBarAndDockingController1.Controller.AppearancesDocking.FloatFormCaption.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
            this.defaultBarAndDockingController1.Controller.AppearancesDocking.FloatFormCaption.Options.UseBackColor = true;
            this.defaultBarAndDockingController1.Controller.AppearancesDocking.FloatFormCaption.Options.UseBorderColor = true;
            this.defaultBarAndDockingController1.Controller.AppearancesDocking.FloatFormCaption.Options.UseForeColor = true;
            this.defaultBarAndDockingController1.Controller.AppearancesDocking.FloatFormCaptionActive.BackColor = System.Drawing.Color.Teal;
            this.defaultBarAndDockingController1.Controller.AppearancesDocking.FloatFormCaptionActive.BackColor2 = System.Drawing.Color.Black;
            this.defaultBarAndDockingController1.Controller.AppearancesDocking.FloatFormCaptionActive.BorderColor = System.Drawing.Color.Black;
            this.defaultBarAndDockingController1.Controller.AppearancesDocking.FloatFormCaptionActive.ForeColor = System.Drawing.Color.Gold;
            this.defaultBarAndDockingController1.Controller.AppearancesDocking.FloatFormCaptionActive.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
            this.defaultBarAndDockingController1.Controller.AppearancesDocking.FloatFormCaptionActive.Options.UseBackColor = true;
            this.defaultBarAndDockingController1.Controller.AppearancesDocking.FloatFormCaptionActive.Options.UseBorderColor = true;
            this.defaultBarAndDockingController1.Controller.AppearancesDocking.FloatFormCaptionActive.Options.UseForeColor = true;
            this.defaultBarAndDockingController1.Controller.AppearancesDocking.HideContainer.BackColor = System.Drawing.Color.Gray;
            this.defaultBarAndDockingController1.Controller.AppearancesDocking.HideContainer.BackColor2 = System.Drawing.Color.Black;
            this.defaultBarAndDockingController1.Controller.AppearancesDocking.HideContainer.BorderColor = System.Drawing.Color.Black;
            this.defaultBarAndDockingController1.Controller.AppearancesDocking.HideContainer.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
            this.defaultBarAndDockingController1.Controller.AppearancesDocking.HideContainer.Options.UseBackColor = true;
            this.defaultBarAndDockingController1.Controller.AppearancesDocking.HideContainer.Options.UseBorderColor = true;
            this.defaultBarAndDockingController1.Controller.AppearancesDocking.HidePanelButton.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(64)))), ((int)(((byte)(64)))), ((int)(((byte)(64)))));
            this.defaultBarAndDockingController1.Controller.AppearancesDocking.HidePanelButton.BackColor2 = System.Drawing.Color.Gray;
            this.defaultBarAndDockingController1.Controller.AppearancesDocking.HidePanelButton.ForeColor = System.Drawing.Color.Yellow;
            this.defaultBarAndDockingController1.Controller.AppearancesDocking.HidePanelButton.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
            this.defaultBarAndDockingController1.Controller.AppearancesDocking.HidePanelButton.Options.UseBackColor = true;
            this.defaultBarAndDockingController1.Controller.AppearancesDocking.HidePanelButton.Options.UseForeColor = true;
            this.defaultBarAndDockingController1.Controller.AppearancesDocking.HidePanelButtonActive.BackColor = System.Drawing.Color.Gray;
            this.defaultBarAndDockingController1.Controller.AppearancesDocking.HidePanelButtonActive.BackColor2 = System.Drawing.Color.Black;
            this.defaultBarAndDockingController1.Controller.AppearancesDocking.HidePanelButtonActive.BorderColor = System.Drawing.Color.Black;
            this.defaultBarAndDockingController1.Controller.AppearancesDocking.HidePanelButtonActive.ForeColor = System.Drawing.Color.Yellow;
            this.defaultBarAndDockingController1.Controller.AppearancesDocking.HidePanelButtonActive.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
            this.defaultBarAndDockingController1.Controller.AppearancesDocking.HidePanelButtonActive.Options.UseBackColor = true;
            this.defaultBarAndDockingController1.Controller.AppearancesDocking.HidePanelButtonActive.Options.UseBorderColor = true;
            this.defaultBarAndDockingController1.Controller.AppearancesDocking.HidePanelButtonActive.Options.UseForeColor = true;
            this.defaultBarAndDockingController1.Controller.AppearancesDocking.Panel.BackColor = System.Drawing.Color.Black;
            this.defaultBarAndDockingController1.Controller.AppearancesDocking.Panel.BackColor2 = System.Drawing.Color.Black;
            this.defaultBarAndDockingController1.Controller.AppearancesDocking.Panel.BorderColor = System.Drawing.Color.Black;
            this.defaultBarAndDockingController1.Controller.AppearancesDocking.Panel.ForeColor = System.Drawing.Color.Gray;
            this.defaultBarAndDockingController1.Controller.AppearancesDocking.Panel.Options.UseBackColor = true;
            this.defaultBarAndDockingController1.Controller.AppearancesDocking.Panel.Options.UseBorderColor = true;
            this.defaultBarAndDockingController1.Controller.AppearancesDocking.Panel.Options.UseForeColor = true;
            this.defaultBarAndDockingController1.Controller.AppearancesDocking.PanelCaption.BackColor = System.Drawing.Color.DimGray;
            this.defaultBarAndDockingController1.Controller.AppearancesDocking.PanelCaption.BackColor2 = System.Drawing.Color.Black;
            this.defaultBarAndDockingController1.Controller.AppearancesDocking.PanelCaption.BorderColor = System.Drawing.Color.Black;
            this.defaultBarAndDockingController1.Controller.AppearancesDocking.PanelCaption.ForeColor = System.Drawing.Color.Yellow;
            this.defaultBarAndDockingController1.Controller.AppearancesDocking.PanelCaption.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
            this.defaultBarAndDockingController1.Controller.AppearancesDocking.PanelCaption.Options.UseBackColor = true;
            this.defaultBarAndDockingController1.Controller.AppearancesDocking.PanelCaption.Options.UseBorderColor = true;
            this.defaultBarAndDockingController1.Controller.AppearancesDocking.PanelCaption.Options.UseForeColor = true;
            this.defaultBarAndDockingController1.Controller.AppearancesDocking.PanelCaptionActive.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(29)))), ((int)(((byte)(90)))), ((int)(((byte)(172)))));
            this.defaultBarAndDockingController1.Controller.AppearancesDocking.PanelCaptionActive.BackColor2 = System.Drawing.Color.FromArgb(((int)(((byte)(4)))), ((int)(((byte)(12)))), ((int)(((byte)(24)))));
            this.defaultBarAndDockingController1.Controller.AppearancesDocking.PanelCaptionActive.BorderColor = System.Drawing.Color.Black;
            this.defaultBarAndDockingController1.Controller.AppearancesDocking.PanelCaptionActive.ForeColor = System.Drawing.Color.Gold;
            this.defaultBarAndDockingController1.Controller.AppearancesDocking.PanelCaptionActive.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
            this.defaultBarAndDockingController1.Controller.AppearancesDocking.PanelCaptionActive.Options.UseBackColor = true;
            this.defaultBarAndDockingController1.Controller.AppearancesDocking.PanelCaptionActive.Options.UseBorderColor = true;
            this.defaultBarAndDockingController1.Controller.AppearancesDocking.PanelCaptionActive.Options.UseForeColor = true;
            this.defaultBarAndDockingController1.Controller.AppearancesDocking.Tabs.BackColor = System.Drawing.Color.Gray;
            this.defaultBarAndDockingController1.Controller.AppearancesDocking.Tabs.BackColor2 = System.Drawing.Color.Black;
            this.defaultBarAndDockingController1.Controller.AppearancesDocking.Tabs.ForeColor = System.Drawing.Color.Gold;
            this.defaultBarAndDockingController1.Controller.AppearancesDocking.Tabs.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
            this.defaultBarAndDockingController1.Controller.AppearancesDocking.Tabs.Options.UseBackColor = true;
            this.defaultBarAndDockingController1.Controller.AppearancesDocking.Tabs.Options.UseForeColor = true;
            this.defaultBarAndDockingController1.Controller.AppearancesRibbon.FormCaption.BackColor = System.Drawing.Color.Black;
            this.defaultBarAndDockingController1.Controller.AppearancesRibbon.FormCaption.Options.UseBackColor = true;
            this.defaultBarAndDockingController1.Controller.AppearancesRibbon.Gallery.FilterPanelCaption.BackColor = System.Drawing.Color.Gray;
            this.defaultBarAndDockingController1.Controller.AppearancesRibbon.Gallery.FilterPanelCaption.Options.UseBackColor = true;
            this.defaultBarAndDockingController1.Controller.AppearancesRibbon.Gallery.GroupCaption.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(192)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.defaultBarAndDockingController1.Controller.AppearancesRibbon.Gallery.GroupCaption.Options.UseBackColor = true;
            this.defaultBarAndDockingController1.Controller.AppearancesRibbon.Gallery.ItemCaption.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(192)))), ((int)(((byte)(64)))), ((int)(((byte)(0)))));
            this.defaultBarAndDockingController1.Controller.AppearancesRibbon.Gallery.ItemCaption.Options.UseBackColor = true;
            this.defaultBarAndDockingController1.Controller.AppearancesRibbon.Gallery.ItemDescription.BackColor = System.Drawing.Color.Lime;
            this.defaultBarAndDockingController1.Controller.AppearancesRibbon.Gallery.ItemDescription.Options.UseBackColor = true;
            this.defaultBarAndDockingController1.Controller.AppearancesRibbon.Item.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(192)))), ((int)(((byte)(192)))));
            this.defaultBarAndDockingController1.Controller.AppearancesRibbon.Item.Options.UseBackColor = true;
            this.defaultBarAndDockingController1.Controller.AppearancesRibbon.ItemDescription.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(192)))), ((int)(((byte)(0)))));
            this.defaultBarAndDockingController1.Controller.AppearancesRibbon.ItemDescription.Options.UseBackColor = true;
            this.defaultBarAndDockingController1.Controller.AppearancesRibbon.ItemDescriptionDisabled.BackColor = System.Drawing.Color.Olive;
            this.defaultBarAndDockingController1.Controller.AppearancesRibbon.ItemDescriptionDisabled.Options.UseBackColor = true;
            this.defaultBarAndDockingController1.Controller.AppearancesRibbon.ItemDisabled.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(192)))), ((int)(((byte)(192)))), ((int)(((byte)(0)))));
            this.defaultBarAndDockingController1.Controller.AppearancesRibbon.ItemDisabled.Options.UseBackColor = true;
            this.defaultBarAndDockingController1.Controller.AppearancesRibbon.PageCategory.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(128)))), ((int)(((byte)(64)))), ((int)(((byte)(0)))));
            this.defaultBarAndDockingController1.Controller.AppearancesRibbon.PageCategory.Options.UseBackColor = true;
            this.defaultBarAndDockingController1.Controller.AppearancesRibbon.PageGroupCaption.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(64)))), ((int)(((byte)(64)))), ((int)(((byte)(64)))));
            this.defaultBarAndDockingController1.Controller.AppearancesRibbon.PageGroupCaption.Options.UseBackColor = true;
            this.defaultBarAndDockingController1.Controller.AppearancesRibbon.PageHeader.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(192)))), ((int)(((byte)(192)))), ((int)(((byte)(0)))));
            this.defaultBarAndDockingController1.Controller.AppearancesRibbon.PageHeader.Options.UseBackColor = true;
            this.defaultBarAndDockingController1.Controller.LookAndFeel.SkinName = "MySkin_Dark Side1";
            this.defaultBarAndDockingController1.Controller.LookAndFeel.UseDefaultLookAndFeel = false;
            this.defaultBarAndDockingController1.Controller.PaintStyleName = "Office2003";
            this.defaultBarAndDockingController1.Controller.PropertiesRibbon.ScaleIcons = true;
            // 
            // panelUnderlying
            //
            this.panelUnderlying.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left) 
            | AnchorStyles.Right)));
            this.panelUnderlying.Appearance.BackColor = System.Drawing.Color.Black;
            this.panelUnderlying.Appearance.Options.UseBackColor = true;
            this.panelUnderlying.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.panelUnderlying.Controls.Add(this.symbolLookupControl1);
            this.panelUnderlying.Controls.Add(this.underlierTickerControl1);
            this.panelUnderlying.Controls.Add(this.labelSymbolError);
            this.panelUnderlying.Location = new System.Drawing.Point(0, 146);
            this.panelUnderlying.LookAndFeel.SkinName = "MySkin_Dark Side1";
            this.panelUnderlying.Name = "panelUnderlying";
            this.panelUnderlying.Size = new System.Drawing.Size(1028, 40);
            this.panelUnderlying.TabIndex = 0;
            this.panelUnderlying.Enter += new System.EventHandler(this.PanelUnderlyingEnter);
            // 
            // symbolLookupControl1
            // 
            this.symbolLookupControl1.Location = new System.Drawing.Point(6, 4);
            this.symbolLookupControl1.LookAndFeel.SkinName = "MySkin_Dark Side1";
            this.symbolLookupControl1.LookAndFeel.UseDefaultLookAndFeel = false;
            this.symbolLookupControl1.MarketDataProvider = null;
            this.symbolLookupControl1.MenuManager = this.ribbonControl1;
            this.symbolLookupControl1.Name = "symbolLookupControl1";
            this.symbolLookupControl1.Password = "";
            this.symbolLookupControl1.Size = new System.Drawing.Size(171, 20);
            this.symbolLookupControl1.SymbolsFile = "Symbols.xml";
            this.symbolLookupControl1.TabIndex = 4;
            this.symbolLookupControl1.UserId = "";
            // 
            // timer1
            // 
            this.timer1.Interval = 30000;
            this.timer1.Tick += new System.EventHandler(this.timer1_Tick);      
            // 
            // AnalyzerView
            //
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1028, 775);
            this.Controls.Add(this.dockingHostControl1);
            this.Controls.Add(this.panelUnderlying);
            this.Controls.Add(this.ribbonControl1);
            this.Controls.Add(this.ribbonStatusBar1);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.KeyPreview = true;
            this.Name = "AnalyzerView";
            this.Ribbon = ribbonControl1;
            this.StatusBar = this.ribbonStatusBar1;
            this.Text = "OptionStation Pro";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.AnalyzerView_FormClosing);
            this.Load += new System.EventHandler(this.Form1Load);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.AnalyzerViewKeyDown);
            ((System.ComponentModel.ISupportInitialize)(this.ribbonControl1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ribbonImageCollection)).EndInit();               
            ((System.ComponentModel.ISupportInitialize)(this.dockManager1)).EndInit();
            this.hideContainerBottom.ResumeLayout(false);
            this.panelOrderBar.ResumeLayout(false);
            this.controlContainer6.ResumeLayout(false);
            this.hideContainerRight.ResumeLayout(false);
            this.panelSettings.ResumeLayout(false);
            this.controlContainer4.ResumeLayout(false);
            this.dockingHostControl1.ResumeLayout(false);
            this.panelContainer1.ResumeLayout(false);
            this.panelSpreadMtx.ResumeLayout(false);
            this.dockPanel1_Container.ResumeLayout(false);
            this.dockPanel1_Container.PerformLayout();
            this.panelGraph2D.ResumeLayout(false);
            this.controlContainer3.ResumeLayout(false);
            this.panelGraph3D.ResumeLayout(false);
            this.controlContainer2.ResumeLayout(false);
            this.panelContainer2.ResumeLayout(false);
            this.panelPositionsControl.ResumeLayout(false);
            this.controlContainer1.ResumeLayout(false);
            this.panelRealPositionsControl.ResumeLayout(false);
            this.controlContainer5.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.panelUnderlying)).EndInit();
            this.panelUnderlying.ResumeLayout(false);
            this.panelUnderlying.PerformLayout();          
            this.ResumeLayout(false);

        }

        #endregion
    }
}
