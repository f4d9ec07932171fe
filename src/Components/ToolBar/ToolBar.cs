/*
 * Turns a DevExpress Bar into a record toolbar for one dataset held by a DataSourceManagerImpl.
 * CreateBarItem places the navigation, edit, paging, Excel and custom-menu items on the bar, and
 * each click calls the manager with the current DataSourceID. Setting DataSource either loads at
 * once or waits for LoadDataCompleted. loadDatesource then subscribes to the manager's events so
 * that SetBtnStatus and SetModifyBtnStatus keep the buttons in line with the edit flag and the
 * permission flags. When IsShareToolBar is "是" the dataset id follows the manager's current
 * dataset, and per-dataset edit states and locked ids are remembered so a switch can restore the
 * buttons. Hosts drive permissions, dataset switches and settings through the string-based Invoke
 * and SetPropertyValue.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using System.Xml;

using DataImpExp;
using DevExpress.XtraBars;
using MessageManager;
using DataComponent;
using ClassDefine;
using DevExpress.XtraEditors;
using System.Drawing;

using TableDataInComponent;
using FieldsRelation;
namespace MelleFen
{
    public partial class ToolBar : UserControl, MelleFen.IToolBar
    {
        /// <summary>
        /// 工具条菜单结构
        /// </summary>
        public struct MenuProperty
        {
            /// <summary>
            /// Each field is copied by CreateCustomMenus from the XML attribute of the same name,
            /// while type holds the element name of the group under App (such as Report, Count or
            /// Sum) and picks the branch taken in BarItem_ItemClick.
            /// </summary>
            public string type;
            public string name;
            public string caption;
            /// <summary>
            /// Only the value "1" matters: for a Sum item it raises BarItemClick with relation
            /// parameters, and any other value opens the sub-table entry window.
            /// </summary>
            public string zjdy;
            /// <summary>
            /// The value "1" makes a Sum item refresh the current dataset after its action has
            /// finished.
            /// </summary>
            public string cqsj;
            /// <summary>
            /// Passed to the sub-table entry component as its SelectorModeSjy.
            /// </summary>
            public string mxSjy;
            /// <summary>
            /// Key handed to FieldsRelation.getSjyParams for Count, Sum with zjdy "1", and any type
            /// other than Report.
            /// </summary>
            public string sjyId;
            /// <summary>
            /// Key handed to FieldsRelation.getResourceParams for Report items.
            /// </summary>
            public string zyid;
        }

        /// <summary>
        /// Builds the designer parts, which include the image list whose keys are used to look up
        /// every button glyph.
        /// </summary>
        public ToolBar()
        {
            InitializeComponent();
            // Control.Invoke needs a window handle, so creating it here lets dsm_LoadDataCompleted
            // marshal to the UI thread even before the toolbar is shown.
            this.CreateHandle();//解决dll加载问题且对区域类控件外部注入数据提供支持
        }

        //关联数据集id<-->状态
        private Dictionary<string, string> FDataSourceState = new Dictionary<string, string>();
        /// <summary>
        /// Ids of datasets whose whole-dataset permission came back NO; on a shared-mode switch
        /// such an id sets isCannotAll again.
        /// </summary>
        private List<string> FPurviewState = new List<string>();

        /// <summary>
        /// Dataset ids from dsm.GetSJYIDList, fetched lazily while the list is empty and then
        /// reused.
        /// </summary>
        private List<string> FSjyList = new List<string>();

        /// <summary>
        /// Built lazily on the first custom-menu click for the current id; the DataSourceID getter
        /// sets it back to null in shared mode so it is rebuilt for whichever dataset is current.
        /// </summary>
        private FieldsRelation.FieldsRelation vFieldsRelation;

        /// <summary>
        /// Set just before BarItemClick is raised, so handlers read it through GetEventParameter
        /// during that call.
        /// </summary>
        private string vEventParameter = null;     //事件参数

        /// <summary>
        /// The manager cast from the DataSource value; every button handler checks it for null
        /// before use.
        /// </summary>
        private DataSourceManagerImpl dsm = null;
        /// <summary>
        /// BindingSource of the current dataset, filled by setDataSourceEvent; btnCancel_ItemClick
        /// does nothing while it is null.
        /// </summary>
        private BindingSource ds = null;

        /// <summary>
        /// Backed by FImgSize, which starts at 16.
        /// </summary>
        public int ImgSize
        {
            get
            {
                return FImgSize;
            }
            set
            {
                FImgSize = value;
            }
        }

        #region 属性
        private string _CustomMenus;
        /// <summary>
        /// XML menu definition read by SetCustomMenus from inside CreateBarItem, so it must be
        /// assigned before CreateBarItem runs.
        /// </summary>
        public string CustomMenus
        {
            get { return _CustomMenus; }
            set { _CustomMenus = value; }
        }

        /// <summary>
        /// 系统ID
        /// </summary>
        private string _xtid;
        /// <summary>
        /// Together with ServerIp, ServerId and Port, it must be non-empty before a Sum item can
        /// open the sub-table entry window, and all four are copied onto that component.
        /// </summary>
        public string XTID
        {
            get { return _xtid; }
            set { _xtid = value; }
        }

        /// <summary>
        /// 服务IP
        /// </summary>
        private string _serverip;
        public string ServerIp
        {
            get { return _serverip; }
            set { _serverip = value; }
        }

        /// <summary>
        /// 服务ID
        /// </summary>
        private string _serverid;
        public string ServerId
        {
            get { return _serverid; }
            set { _serverid = value; }
        }

        /// <summary>
        /// 端口号
        /// </summary>
        private string _port;
        public string Port
        {
            get { return _port; }
            set { _port = value; }
        }
        private int FImgSize = 16;
        /// <summary>
        /// Shared mode is on only for the exact string "是"; most checks compare without trimming,
        /// while btnSave_ItemClick trims first.
        /// </summary>
        private string FIsShare = "否";
        /// <summary>
        /// 是否共享工具条
        /// </summary>
        public string IsShareToolBar
        {
            get { return FIsShare; }
            set { FIsShare = value; }
        }

        /// <summary>
        /// "是" (the default) makes CreateBarItem add the position label and text box, and makes the
        /// event handlers keep them updated.
        /// </summary>
        private string _showPlabel = "是";

        /// <summary>
        /// 是否显示翻页标示  
        /// </summary>
        public string ShowPlabel
        {
            get { return _showPlabel; }
            set { _showPlabel = value; }
        }

        /// <summary>
        /// Only "是" makes CreateBarItem add the Excel export button.
        /// </summary>
        private string _showexout = "否";

        /// <summary>
        /// 是否显示表数据的导出
        /// </summary>
        public string showexout
        {
            get { return _showexout; }
            set { _showexout = value; }
        }
        /// <summary>
        /// Id of the dataset the buttons act on; shared mode and DataSourceChange can replace it
        /// after construction.
        /// </summary>
        private string _dataSourceID = "";

        /// <summary>
        /// 数据集的id
        /// </summary>
        public string DataSourceID
        {
            // The getter has side effects. In shared mode with a manager present, it adopts
            // dsm.CurrentSJYID unless that is empty and drops the cached FieldsRelation. For
            // example, if the current id is "A" and CurrentSJYID is "", the id stays "A". Button
            // handlers call this getter several times per click.
            get
            {
                if (FIsShare == "是")
                {
                    if (dsm != null)
                    {
                        string sjyid = dsm.CurrentSJYID;
                        if (sjyid != "") _dataSourceID = sjyid;
                        vFieldsRelation = null;
                    }
                }
                // Registers each id the first time it is read, with BROWSE as its state, so the
                // lookup in dsm_DataStateChangeEvent finds an entry after a switch.
                if (!FDataSourceState.ContainsKey(_dataSourceID)) FDataSourceState.Add(_dataSourceID, "BROWSE");
                return _dataSourceID;
            }
            set { _dataSourceID = value; }
        }

        private object _dataSource;
        /// <summary>
        /// 数据集
        /// </summary>
        public object DataSource
        {
            get
            {
                return _dataSource;
            }
            // Assigning null stores null but keeps the previous manager in dsm.
            set
            {
                _dataSource = value;
                if (value == null) return;
                // The value must be a DataSourceManagerImpl, otherwise the cast throws.
                dsm = (DataSourceManagerImpl)value;
                // Metadata is looked up through the DataSourceID getter, so the id (or, in shared
                // mode, the manager's current id) has to be in place before DataSource is
                // assigned.
                tmd = (TTableMetaData)dsm.GetTableMetaData(DataSourceID);
                // When the metadata or its data is not ready yet, loading waits for
                // LoadDataCompleted; otherwise the toolbar is wired up right away.
                if (tmd == null || tmd.DataSource == null) dsm.LoadDataCompleted += new EventHandler(dsm_LoadDataCompleted);
                else loadDatesource();
            }
        }

        /// <summary>
        /// Lets loadDatesource be passed to Control.Invoke.
        /// </summary>
        public delegate void LoadDataSourceDelegate();
        /// <summary>
        /// The manager may raise this for any load. The handler retries the metadata lookup and
        /// only acts once the data exists. It then unsubscribes, so loadDatesource runs once for
        /// this subscription.
        /// </summary>
        private void dsm_LoadDataCompleted(object sender, EventArgs e)
        {
            // The lookup is retried only while tmd is null; if tmd exists but has no data yet, the
            // handler keeps waiting on that same object.
            if (tmd == null) tmd = (TTableMetaData)dsm.GetTableMetaData(DataSourceID);
            if (tmd != null && tmd.DataSource != null)
            {
                // Removing a newly built delegate works because delegates compare equal when their
                // target and method match.
                dsm.LoadDataCompleted -= new EventHandler(dsm_LoadDataCompleted);
                LoadDataSourceDelegate AsyncCall
                    = new LoadDataSourceDelegate(loadDatesource);
                // Resolves to Control.Invoke(Delegate), not the string-based Invoke below; it
                // blocks the loading thread until the UI thread has run loadDatesource.
                this.Invoke(AsyncCall);
            }
        }
        private object quoteObject;
        /// <summary>
        /// 引用控件对象
        /// </summary>
        public object QuoteObject
        {
            get
            {
                return quoteObject;
            }
            set
            {
                quoteObject = value;
            }
        }
        /// <summary>
        /// Only "是" leaves the import button visible after CreateBarItem; a CustomMenus entry can
        /// still change this later.
        /// </summary>
        private string FIsShowExcelImportMenu = "否";
        /// <summary>
        /// 是否显示表数据导入菜单
        /// </summary>
        public string IsShowExcelImportMenu
        {
            get
            {
                return FIsShowExcelImportMenu;
            }
            set
            {
                FIsShowExcelImportMenu = value;
            }
        }
        private string FIsShowExcelExportMenu = "否";
        /// <summary>
        /// 是否显示表数据导出菜单
        /// </summary>
        public string IsShowExcelExportMenu
        {
            get
            {
                return FIsShowExcelExportMenu;
            }
            set
            {
                FIsShowExcelExportMenu = value;
            }
        }
        private string FIsShowPacketageMenu = "否";
        /// <summary>
        /// 是否显示表封装菜单
        /// </summary>
        public string IsShowPacketageMenu
        {
            get
            {
                return FIsShowPacketageMenu;
            }
            set
            {
                FIsShowPacketageMenu = value;
            }
        }
        private string FIsShowDepacketageMenu = "否";
        /// <summary>
        /// 是否显示表解封装菜单
        /// </summary>
        public string IsShowDepacketageMenu
        {
            get
            {
                return FIsShowDepacketageMenu;
            }
            set
            {
                FIsShowDepacketageMenu = value;
            }
        }
        private string FIsShowCopyMenu = "否";
        /// <summary>
        /// 是否显示表复制菜单
        /// </summary>
        public string IsShowCopyMenu
        {
            get
            {
                return FIsShowCopyMenu;
            }
            set
            {
                FIsShowCopyMenu = value;
            }
        }
        #endregion

        #region tool item
        /// <summary>
        /// These items exist from construction but are added to a bar only by CreateBarItem; the
        /// labels and text box are added only when ShowPlabel is "是".
        /// </summary>
        private BarStaticItem LableOne = new BarStaticItem();
        /// <summary>
        /// Editable 1-based record number; text_Change turns typed values into a position.
        /// </summary>
        private BarEditItem ShowText = new BarEditItem();
        private DevExpress.XtraEditors.Repository.RepositoryItemTextEdit ed = new DevExpress.XtraEditors.Repository.RepositoryItemTextEdit();
        private BarStaticItem LableTwo = new BarStaticItem();
        /// <summary>
        /// Shows "当前记录: n/total" once setDataState has run.
        /// </summary>
        private BarStaticItem LableFour = new BarStaticItem();
        private BarButtonItem btnFirst = new BarButtonItem();
        private BarButtonItem btnPrevious = new BarButtonItem();
        private BarButtonItem btnNext = new BarButtonItem();
        private BarButtonItem btnLast = new BarButtonItem();
        private BarButtonItem btnAdd = new BarButtonItem();
        private BarButtonItem btnSave = new BarButtonItem();
        private BarButtonItem btnCancel = new BarButtonItem();
        private BarButtonItem btnDelete = new BarButtonItem();
        private BarButtonItem btnUpdate = new BarButtonItem();
        private BarButtonItem btnModify = new BarButtonItem();
        /// <summary>
        /// Shown only when GetPaginationInfo reports a paged dataset, and enabled by
        /// setPaginationState.
        /// </summary>
        private BarButtonItem btnNextPage = new BarButtonItem();
        private BarButtonItem btnAllPage = new BarButtonItem();
        private BarButtonItem btnImportExcel = new BarButtonItem();
        private BarButtonItem btnExportExcel = new BarButtonItem();
        /// <summary>
        /// These three get no click handlers in CreateBarItem, and SetBtnStatus hides them on every
        /// call.
        /// </summary>
        private BarButtonItem btnPacketage = new BarButtonItem();
        private BarButtonItem btnDepacketage = new BarButtonItem();
        private BarButtonItem btnCopy = new BarButtonItem();
        /// <summary>
        /// Most recently created leaf item of the custom menus.
        /// </summary>
        private BarButtonItem btnItem = null;
        /// <summary>
        /// The submenu that deeper custom items are added to; CreateCustomMenus reassigns it each
        /// time it creates a submenu.
        /// </summary>
        private BarSubItem subItem = null;

        /// <summary>
        /// Set when the dataset permission is NO. In SetBtnStatus it overrides the add, edit,
        /// delete, save, cancel and refresh buttons, and only initialDatesourceState clears it.
        /// </summary>
        private bool isCannotAll = false;
        /// <summary>
        /// These three flags are set per operation by SetCurrRowPurview and reset to true by
        /// initialDatesourceState.
        /// </summary>
        private bool isCanAdd = true;
        private bool isCanDelete = true;
        private bool isCanEdit = true;
        private bool isCanRead = true;
        private bool isCanDownload = false;
        /// <summary>
        /// True from SetModifyBtnStatus until a READONLY state or a switch back to a BROWSE
        /// dataset; while true, Modify stays disabled and Save/Cancel are left as
        /// SetModifyBtnStatus set them.
        /// </summary>
        private bool isEditting = false;
        /// <summary>
        /// Table behind the current BindingSource; while it is null, SetBtnStatus disables every
        /// button.
        /// </summary>
        private DataTable FDt = null;
        #endregion

        #region 事件方法
        /// <summary>
        /// Metadata of the current dataset; its DataSource supplies Position and PositionChanged
        /// for the record display.
        /// </summary>
        private TTableMetaData tmd = null;
        /// <summary>
        /// The manager raises this for any dataset, so other ids are ignored. After a query, the
        /// table is fetched again before the buttons are recomputed.
        /// </summary>
        private void dsm_QueryDataEvent(object sender, QueryDataEventArgs e)
        {
            if (e.DataSourceName != DataSourceID) return;
            if (ShowPlabel == "是")
            {
                // Position is zero-based, so position 0 shows "1". text_Change is still attached
                // at this point, so it writes the same position back.
                ShowText.EditValue = (tmd.DataSource.Position + 1).ToString();
            }
            setDataSourceEvent();
            SetBtnStatus();
        }

        private void dsm_PaginationInfoEvent(object sender, PaginationInfoEventArgs e)
        {
            // Events for other datasets are ignored; the Next/All page buttons are recomputed from
            // the metadata.
            if (e.sjyId != DataSourceID) return;
            setPaginationState();
        }
        /// <summary>
        /// Has two paths. In shared mode, a DATASOURCECHANGE switches the toolbar to the named
        /// dataset. Otherwise, when the event names the current dataset, its edit state drives the
        /// buttons and, in shared mode, is remembered.
        /// </summary>
        private void dsm_DataStateChangeEvent(object sender, DataStateChangeEventArgs e)
        {
            if (FIsShare == "是" && e.DataState.ToUpper() == "DATASOURCECHANGE")
            {
                // The flags are reset and the new table is fetched before any button update, so
                // SetBtnStatus sees the new dataset's FDt. Row permissions from SetCurrRowPurview
                // are not kept per dataset.
                _dataSourceID = e.DataSourceName;
                tmd = (TTableMetaData)dsm.GetTableMetaData(_dataSourceID);
                initialDatesourceState();
                setDataSourceEvent();
                // A dataset locked earlier by SetDataSourcePurview is locked again, and this check
                // comes before the remembered edit state.
                if (FPurviewState.Contains(_dataSourceID))
                {
                    isCannotAll = true;
                    SetBtnStatus();
                }
                else if (FDataSourceState.ContainsKey(_dataSourceID))
                {
                    // e.DataSourceName equals _dataSourceID at this point. Any stored value other
                    // than BROWSE (in practice "INSERT") brings back edit-mode buttons.
                    string state = FDataSourceState[e.DataSourceName];
                    if (state == "BROWSE")
                    {
                        isEditting = false;
                        SetBtnStatus();
                    }
                    else SetModifyBtnStatus();
                }

            }
            else if (e.DataSourceName == _dataSourceID)
            {
                // MODIFY and the after-insert and after-delete states put the buttons in edit
                // mode, READONLY returns them to browse mode, and any other state leaves them
                // unchanged.
                switch (e.DataState.ToUpper())
                {
                    case "MODIFY":
                    case "INSERT_AFTER":
                    case "DELETE_AFTER":
                        SetModifyBtnStatus();
                        break;
                    case "READONLY":
                        isEditting = false;
                        SetBtnStatus();
                        break;
                }
                // The id list is fetched only once it is needed in shared mode and while it is
                // still empty.
                if (FSjyList.Count == 0 && FIsShare == "是")
                {
                    FSjyList = dsm.GetSJYIDList();
                }
                if (FIsShare == "是")
                {
                    // Each pass writes the same entry keyed by e.DataSourceName, so the result is
                    // that dataset's state stored as INSERT or BROWSE; with an empty FSjyList
                    // nothing is recorded.
                    foreach (string sjyid in FSjyList)
                    {
                        switch (e.DataState.ToUpper())
                        {
                            case "MODIFY":
                            case "INSERT_AFTER":
                            case "DELETE_AFTER":
                                if (!FDataSourceState.ContainsKey(e.DataSourceName))
                                {
                                    FDataSourceState.Add(e.DataSourceName, "INSERT");
                                }
                                else FDataSourceState[e.DataSourceName] = "INSERT";
                                continue;
                            case "READONLY":
                                if (!FDataSourceState.ContainsKey(e.DataSourceName))
                                {
                                    FDataSourceState.Add(e.DataSourceName, "BROWSE");
                                }
                                else FDataSourceState[e.DataSourceName] = "BROWSE";
                                continue;
                        }
                    }

                }
            }
        }

        /// <summary>
        /// Raised by the metadata's data source whenever the record position moves, including moves
        /// made by the navigation buttons.
        /// </summary>
        private void position_Change(object sender, EventArgs e)
        {
            setDataState();
        }

        /// <summary>
        /// Turns the 1-based text into a position: typing "5" sets Position 4. Text that does not
        /// convert throws, the exception is swallowed, and the position stays as it was.
        /// </summary>
        private void text_Change(object sender, EventArgs e)
        {
            try
            {
                tmd.DataSource.Position = Convert.ToInt32(ShowText.EditValue) - 1;
                setDataState();
            }
            catch { }
        }


        /// <summary>
        /// Backing delegate for BarItemClick; null while nobody subscribes.
        /// </summary>
        private EventHandler b;
        public event EventHandler BarItemClick
        {
            add { b += value; }
            remove { b -= value; }
        }

        /// <summary>
        /// Acts only when someone subscribes to BarItemClick and the item carries a MenuProperty
        /// tag, which CreateCustomMenus sets. FieldsRelation is built from the _dataSourceID field,
        /// not the property, so building it here does not trigger a shared-mode id refresh.
        /// </summary>
        private void BarItem_ItemClick(object sender, ItemClickEventArgs e)
        {
            if (b != null && e.Item.Tag != null)
            {
                if (vFieldsRelation == null)
                {
                    vFieldsRelation = new FieldsRelation.FieldsRelation(dsm, _dataSourceID);
                }
                // The tag holds a boxed copy of the struct, and unboxing it gives the values that
                // were parsed from XML.
                MenuProperty info = (MenuProperty)e.Item.Tag;
                if (info.type == "Report")
                {
                    vEventParameter = vFieldsRelation.getResourceParams(info.zyid);
                    b(this, e);
                }
                else if (info.type == "Count")
                {
                    vEventParameter = vFieldsRelation.getSjyParams(info.sjyId);
                    b(this, e);
                }
                else if (info.type == "Sum")
                {
                    // zjdy "1" behaves like Count. Any other value opens a modal entry window and
                    // does not raise BarItemClick.
                    if (info.zjdy == "1")   //调用作业关联
                    {
                        vEventParameter = vFieldsRelation.getSjyParams(info.sjyId);
                        b(this, e);
                    }
                    else  //调用子表录入
                    {
                        // All four connection properties must be non-empty, otherwise an error box
                        // is shown instead of the window.
                        if (!string.IsNullOrEmpty(this._serverip) &&
                            !string.IsNullOrEmpty(this._serverid) &&
                            !string.IsNullOrEmpty(this._port) &&
                            !string.IsNullOrEmpty(this._xtid))
                        {
                            string paramStr = "";
                            // This local variable hides the ds field for the rest of the block.
                            BindingSource ds = (BindingSource)dsm.GetDataSource(_dataSourceID);
                            if (ds != null)
                            {
                                // The current row supplies the filter values; with no current row,
                                // paramStr stays empty.
                                DataRowView current = (DataRowView)ds.Current;
                                if (current != null)
                                {
                                    List<object> fieldInfoList = dsm.GetFieldInfoList(_dataSourceID);

                                    foreach (TFieldMetaData fieldMetaData in fieldInfoList)
                                    {
                                        // DBNull values become "" through ToString. Values longer
                                        // than 50 characters are left out of the filter.
                                        string FilterStr = current[fieldMetaData.Name].ToString();
                                        if (FilterStr.Length > 50) continue;
                                        paramStr += fieldMetaData.Name + "=" + fieldMetaData.ToFilterValue(FilterStr) + ";";
                                    }
                                }
                                if (!string.IsNullOrEmpty(paramStr))
                                {
                                    // Drops the last separator and wraps the pairs. If
                                    // ToFilterValue returns x for A and y for B, "A=x;B=y;"
                                    // becomes "<FilterStr>A=x;B=y</FilterStr>"; an empty string
                                    // stays empty.
                                    paramStr = "<FilterStr>" + paramStr.TrimEnd(';') + "</FilterStr>";
                                }
                            }

                            // A centred modal form holds the entry component, which gets this
                            // toolbar's dataset, manager, connection settings and filter.
                            XtraForm xtraFrm = new XtraForm();
                            xtraFrm.StartPosition = FormStartPosition.CenterScreen;

                            TableDataIn tdi = new TableDataInComponent.TableDataIn();
                            tdi.DataSourceID = this.DataSourceID;
                            tdi.IsDateBrowse = true;
                            tdi.EntryModeType = "6";//录入模式为子表录入
                            tdi.SelectorModeSjy = info.mxSjy;
                            tdi.DataSource = this.DataSource;
                            tdi.ServerIP = this.ServerIp;
                            tdi.ServiceID = this.ServerId;
                            tdi.XTID = this.XTID;
                            tdi.ServerPort = this.Port;
                            tdi.QueryCondition = paramStr;
                            // The component is added and docked before Initialize, and ShowDialog
                            // blocks until the user closes the form.
                            xtraFrm.Controls.Add(tdi);
                            tdi.Dock = DockStyle.Fill;
                            tdi.Initialize("");
                            xtraFrm.Size = new Size(600, 500);
                            xtraFrm.Text = info.caption;
                            xtraFrm.ShowDialog();
                        }
                        else { ErrorManagerBox.Show("服务IP，服务ID,端口号，系统ID 属性 不能为空"); 
                 
                        }
                 
                    }
                    // Runs after either Sum sub-branch, including after the error box, so a
                    // refresh can follow even when no window opened.
                    if (info.cqsj == "1")   //赋值完成后仍需要查询子表数据（情况少用）
                    {
                        if (dsm != null && _dataSourceID != null && _dataSourceID.Trim() != "")
                            dsm.RefreshData(_dataSourceID);
                    }

                }
                else
                {
                    // Any type other than Report, Count or Sum is handled like Count.
                    vEventParameter = vFieldsRelation.getSjyParams(info.sjyId);
                    b(this, e);
                }
            }
        }

        /// <summary>
        /// Takes an XML fragment without a declaration, shaped like
        /// &lt;ParamInfo&gt;&lt;DataSourceID&gt;id&lt;/DataSourceID&gt;&lt;Purview&gt;NO&lt;/Purview&gt;&lt;/ParamInfo&gt;.
        /// It acts only when the id equals the current dataset and Purview is NO. A YES value
        /// changes nothing, since isCannotAll is cleared only during a shared-mode switch.
        /// </summary>
        public void SetDataSourcePurview(string purviewInfo)
        {
            if (purviewInfo == null || purviewInfo == "") return;
            string xmlHeader = "<?xml version=\"1.0\" encoding=\"gb2312\"?>";
            string resultXml = xmlHeader + purviewInfo.Trim();
            XmlDocument doc = new XmlDocument();
            // With no resolver, LoadXml does not fetch external entities or DTDs.
            doc.XmlResolver = null;
            // This call is outside the try, so malformed XML throws to the caller; the
            // string-based Invoke turns that exception into its message.
            doc.LoadXml(resultXml);
            try
            {
                XmlNode paramInfoNode = doc.SelectSingleNode("ParamInfo");
                if (paramInfoNode != null)
                {
                    XmlNode sjyIdNode = paramInfoNode.SelectSingleNode("DataSourceID");
                    if (sjyIdNode != null && sjyIdNode.InnerText != "" && _dataSourceID == sjyIdNode.InnerText)
                    {
                        XmlNode purviewNode = paramInfoNode.SelectSingleNode("Purview");
                        if (purviewNode != null && purviewNode.InnerText == DataSourcePurview.NO.ToString())
                        {
                            if (!FPurviewState.Contains(sjyIdNode.InnerText)) FPurviewState.Add(sjyIdNode.InnerText);
                            isCannotAll = true;
                            SetBtnStatus();
                        }
                    }
                }
            }
            catch
            { }
        }

        /// <summary>
        /// Takes a ParamInfos root with any number of ParamInfo entries. For example, an entry with
        /// the current id, OPertionPurview EditPurview and Purview NO clears isCanEdit, which
        /// disables Modify. Values other than YES or NO leave the flag as it was.
        /// </summary>
        public void SetCurrRowPurview(string purviewInfo)
        {
            if (purviewInfo == null || purviewInfo == "") return;
            string xmlHeader = "<?xml version=\"1.0\" encoding=\"gb2312\"?>";
            string resultXml = xmlHeader + purviewInfo.Trim();
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.LoadXml(resultXml);
            // Without a ParamInfos root nothing is applied. Matching entries are then found
            // anywhere in the document through //ParamInfo.
            XmlNode paramInfosNode = doc.SelectSingleNode("ParamInfos");
            try
            {
                if (paramInfosNode != null)
                {
                    XmlNodeList paramInfoNodeList = doc.SelectNodes("//ParamInfo");
                    foreach (XmlNode paramInfoNode in paramInfoNodeList)
                    {
                        XmlNode sjyIdNode = paramInfoNode.SelectSingleNode("DataSourceID");
                        if (sjyIdNode != null && sjyIdNode.InnerText != "" && _dataSourceID == sjyIdNode.InnerText)
                        {
                            XmlNode purviewTypeNode = paramInfoNode.SelectSingleNode("OPertionPurview");
                            XmlNode purviewNode = paramInfoNode.SelectSingleNode("Purview");
                            // A matching entry without OPertionPurview or Purview throws, and the
                            // catch below silently skips the entries that remain.
                            switch (purviewTypeNode.InnerText.Trim())
                            {
                                case "AddPurview":
                                    if (purviewNode.InnerText.Trim() == DataSourceRowPurview.YES.ToString()) isCanAdd = true;
                                    if (purviewNode.InnerText.Trim() == DataSourceRowPurview.NO.ToString()) isCanAdd = false;
                                    break;
                                case "EditPurview":
                                    if (purviewNode.InnerText.Trim() == DataSourceRowPurview.YES.ToString()) isCanEdit = true;
                                    if (purviewNode.InnerText.Trim() == DataSourceRowPurview.NO.ToString()) isCanEdit = false;
                                    break;
                                case "DeletePurview":
                                    if (purviewNode.InnerText.Trim() == DataSourceRowPurview.YES.ToString()) isCanDelete = true;
                                    if (purviewNode.InnerText.Trim() == DataSourceRowPurview.NO.ToString()) isCanDelete = false;
                                    break;
                            }
                            // Buttons are recomputed after each matching entry, so the last entry
                            // for an operation decides its flag.
                            SetBtnStatus();
                        }
                    }
                }
            }
            catch
            { }
        }
        #endregion

        #region button方法
        /// <summary>
        /// 要求当前操作数据集不为空
        /// </summary>
        private void btnFirst_ItemClick(object sender, ItemClickEventArgs e)
        {
            // Like the other handlers, this re-reads DataSourceID, so in shared mode it acts on
            // whatever dataset the manager reports as current at click time.
            if (dsm != null && DataSourceID != null && DataSourceID.Trim() != "") dsm.First(DataSourceID);
        }

        private void btnPrevious_ItemClick(object sender, ItemClickEventArgs e)
        {
            if (dsm != null && DataSourceID != null && DataSourceID.Trim() != "") dsm.Previous(DataSourceID);
        }

        private void btnNext_ItemClick(object sender, ItemClickEventArgs e)
        {
            if (dsm != null && DataSourceID != null && DataSourceID.Trim() != "") dsm.Next(DataSourceID);
        }

        private void btnLast_ItemClick(object sender, ItemClickEventArgs e)
        {
            if (dsm != null && DataSourceID != null && DataSourceID.Trim() != "") dsm.Last(DataSourceID);
        }

        private void btnAdd_ItemClick(object sender, ItemClickEventArgs e)
        {
            if (dsm != null && DataSourceID != null && DataSourceID.Trim() != "") dsm.Append(DataSourceID);
            // Sits outside the guard above, so in shared mode all datasets are put into modify
            // after an append.
            if (FIsShare == "是") setAllSjyEditable();
        }

        private void btnDelete_ItemClick(object sender, ItemClickEventArgs e)
        {
            if (dsm != null && DataSourceID != null && DataSourceID.Trim() != "")
            {
                dsm.Delete(DataSourceID);
                if (FIsShare == "是") setAllSjyEditable();
            }
        }

        private void btnUpdate_ItemClick(object sender, ItemClickEventArgs e)
        {
            if (dsm != null && DataSourceID != null && DataSourceID.Trim() != "") dsm.RefreshData(DataSourceID);
        }

        private void btnSave_ItemClick(object sender, ItemClickEventArgs e)
        {
            if (dsm != null && DataSourceID != null && DataSourceID.Trim() != "")
                if (FIsShare.Trim() == "是") dsm.SaveAll();
                else dsm.Save(DataSourceID, true);
        }

        private void btnCancel_ItemClick(object sender, ItemClickEventArgs e)
        {
            // Also requires ds, which exists only after setDataSourceEvent has found a
            // BindingSource.
            if (dsm != null && DataSourceID != null && DataSourceID.Trim() != "" && ds != null)
            {
                dsm.Cancel(DataSourceID);
            }
        }

        private void btnModify_ItemClick(object sender, ItemClickEventArgs e)
        {
            if (dsm != null && DataSourceID != null && DataSourceID.Trim() != "")
            {
                // In shared mode every dataset, including the current one, enters modify;
                // otherwise only the current one does.
                if (FIsShare == "是") setAllSjyEditable(); else dsm.SetModify(DataSourceID);
            }
        }

        private void btnNextPage_ItemClick(object sender, ItemClickEventArgs e)
        {
            if (dsm != null && DataSourceID != null && DataSourceID.Trim() != "")
            {
                dsm.NextPage(DataSourceID);
                // Page buttons are recomputed straight after paging instead of waiting for a
                // pagination event.
                setPaginationState();
            }
        }

        private void btnAllPage_ItemClick(object sender, ItemClickEventArgs e)
        {
            if (dsm != null && DataSourceID != null && DataSourceID.Trim() != "")
            {
                dsm.AllPage(DataSourceID);
                setPaginationState();
            }
        }

        /// <summary>
        /// Created on the first Excel import or export and then reused.
        /// </summary>
        private DataImpExpProvider vExcelDataExchange = null;
        private void btnImportExcel_ItemClick(object sender, ItemClickEventArgs e)
        {
            if (vExcelDataExchange == null) { vExcelDataExchange = new DataImpExpProvider(); }

            try
            {
                // Imports into the current table when there is one. The dataset is then marked
                // modified even when FDt is null, and any exception is swallowed.
                if (FDt != null)
                {
                    vExcelDataExchange.fileType = FileType.EXCEL;
                    vExcelDataExchange.DataImp(FDt);
                }
                dsm.SetModify(_dataSourceID);
            }
            catch (Exception) { }

        }

        private void btnExportExcel_ItemClick(object sender, ItemClickEventArgs e)
        {
            if (vExcelDataExchange == null) { vExcelDataExchange = new DataImpExpProvider(); }

            try
            {
                // Exports only a loaded table with at least one row; failures are swallowed.
                if (FDt != null && FDt.Rows.Count > 0)
                {
                    vExcelDataExchange.fileType = FileType.EXCEL;
                    vExcelDataExchange.DataExp(FDt);
                }
            }
            catch (Exception) { }

        }
        #endregion

        #region 逻辑方法
        //设置按钮状态
        private void SetModifyBtnStatus()
        {
            // Edit mode: Modify is disabled, and Save/Cancel are enabled if any of add, edit or
            // delete is allowed.
            isEditting = true;
            btnModify.Enabled = false;
            if (isCanDelete || isCanEdit || isCanAdd)
            {
                btnSave.Enabled = true; btnCancel.Enabled = true;
            }
            else
            {
                btnSave.Enabled = false; btnCancel.Enabled = false;
            }
        }

        private void SetBtnStatus()
        {
            // These three are hidden on every call, which overrides any visibility set earlier by
            // the CustomMenus XML.
            btnPacketage.Visibility = BarItemVisibility.Never;
            btnDepacketage.Visibility = BarItemVisibility.Never;
            btnCopy.Visibility = BarItemVisibility.Never;
            // With no table loaded, every item is disabled whatever the permissions are.
            if (FDt == null)
            {
                ShowText.Enabled = false;
                btnFirst.Enabled = false;
                btnLast.Enabled = false;
                btnPrevious.Enabled = false;
                btnNext.Enabled = false;
                btnUpdate.Enabled = false;
                btnAdd.Enabled = false;
                btnDelete.Enabled = false;
                btnModify.Enabled = false;
                btnSave.Enabled = false;
                btnCancel.Enabled = false;
                btnImportExcel.Enabled = false;
                btnNextPage.Enabled = false;
                btnAllPage.Enabled = false;
                btnPacketage.Enabled = false;
                btnDepacketage.Enabled = false;
                btnCopy.Enabled = false;
            }
            else
            {
                // Checks run in order and later ones win. For example, isCanEdit true with
                // isEditting false enables Modify, and then isCannotAll true disables it again.
                if (isCanRead)
                {
                    ShowText.Enabled = true;
                    btnUpdate.Enabled = true;
                    btnFirst.Enabled = true;
                    btnLast.Enabled = true;
                    btnPrevious.Enabled = true;
                    btnNext.Enabled = true;
                }
                else
                {
                    ShowText.Enabled = false;
                    btnUpdate.Enabled = false;
                    btnFirst.Enabled = false;
                    btnLast.Enabled = false;
                    btnPrevious.Enabled = false;
                    btnNext.Enabled = false;
                }
                if (isCanAdd)
                {
                    btnImportExcel.Enabled = true;
                    btnAdd.Enabled = true;
                }
                else
                {
                    // Without add permission, import is hidden as well as disabled; the allowed
                    // branch enables it but does not make it visible again.
                    btnImportExcel.Visibility = BarItemVisibility.Never;
                    btnImportExcel.Enabled = false;
                    btnAdd.Enabled = false;
                }

                if (isCanDelete)
                    btnDelete.Enabled = true;
                else
                    btnDelete.Enabled = false;


                if (isCanEdit && !isEditting)
                    btnModify.Enabled = true;
                else
                    btnModify.Enabled = false;


                // Save/Cancel are only switched off here; while editing they keep the values
                // SetModifyBtnStatus gave them.
                if (!isEditting)
                {
                    btnCancel.Enabled = false;
                    btnSave.Enabled = false;
                }

                // A dataset-level NO overrides every edit-related button.
                if (isCannotAll)
                {
                    btnDelete.Enabled = false;
                    btnModify.Enabled = false;
                    btnCancel.Enabled = false;
                    btnSave.Enabled = false;
                    btnAdd.Enabled = false;
                    btnUpdate.Enabled = false;
                }
            }
        }
        //获取数据集（dataview）,和函数名字有关，！应为获取数据集句柄
        private void setDataSourceEvent()
        {
            // The BindingSource's DataSource must be a DataTable. When the manager returns no
            // BindingSource, ds becomes null but FDt keeps its previous table.
            ds = (BindingSource)dsm.GetDataSource(DataSourceID);
            if (ds != null)
            {
                FDt = (DataTable)ds.DataSource;
            }
        }

        private void setPaginationToolBar(bool isPagination)
        {
            // True shows the More and All buttons, and false hides them.
            if (isPagination)
            {
                btnNextPage.Visibility = BarItemVisibility.Always;
                btnAllPage.Visibility = BarItemVisibility.Always;
            }
            else
            {
                btnNextPage.Visibility = BarItemVisibility.Never;
                btnAllPage.Visibility = BarItemVisibility.Never;
            }
        }

        private void setPaginationState()
        {
            if (tmd == null) tmd = (TTableMetaData)dsm.GetTableMetaData(DataSourceID);
            if (tmd != null)
            {
                // With PageIndex 3 and TotalPages 3 both buttons are disabled, and with PageIndex
                // 1 and TotalPages 3 they are enabled; a TotalPages of Int32.MaxValue also
                // disables them.
                if (tmd.PageIndex >= tmd.TotalPages || tmd.TotalPages == Int32.MaxValue)//最后一页或所有
                {
                    btnNextPage.Enabled = false;
                    btnAllPage.Enabled = false;
                }
                else
                {
                    btnNextPage.Enabled = true;
                    btnAllPage.Enabled = true;
                }
            }

        }

        private void initialDatesourceState()
        {
            // Restores the same defaults as the field initialisers; run when shared mode switches
            // dataset.
            isEditting = false;
            isCannotAll = false;
            isCanAdd = true;
            isCanDelete = true;
            isCanEdit = true;
            isCanRead = true;
            isCanDownload = false;
        }

        private void setAllSjyEditable()
        {
            // If the manager returns an empty list, the fetch is retried on the next call.
            if (FSjyList.Count == 0)
            {
                FSjyList = dsm.GetSJYIDList();
            }
            foreach (string sjy in FSjyList)
            {
                dsm.SetModify(sjy);
            }
        }

        private void setDataState()
        {

            // Needs metadata with data and a loaded table; otherwise the display is left
            // unchanged.
            if (tmd != null && tmd.DataSource != null && FDt != null)
            {
                if (ShowPlabel == "是")
                {
                    // Position 2 in a table of 10 rows gives "当前记录: 3/10".
                    LableFour.Caption = "当前记录: " + (tmd.DataSource.Position + 1).ToString() + "/" + FDt.Rows.Count.ToString();
                    // Detaching text_Change while the text box is written stops the update from
                    // feeding back into Position.
                    ShowText.EditValueChanged -= new EventHandler(text_Change);
                    ShowText.EditValue = (tmd.DataSource.Position + 1).ToString();
                    ShowText.EditValueChanged += new EventHandler(text_Change);
                }
            }

        }

        /// <summary>
        /// The steps run in order: fetch the table so SetBtnStatus sees FDt, show the position, set
        /// the buttons, then configure paging. Event hooks are attached last. Both callers make
        /// sure tmd and its data exist, which the PositionChanged hook needs.
        /// </summary>
        private void loadDatesource()
        {
            setDataSourceEvent();
            setDataState();
            SetBtnStatus();

            #region 添加工具条分页处理
            int pageIndex = 0;
            // The returned bool decides whether the paging buttons are shown.
            setPaginationToolBar(dsm.GetPaginationInfo(DataSourceID, out pageIndex));
            setPaginationState();
            #endregion

            // From here on the toolbar follows edit-state changes, position moves, queries and
            // paging from the manager.
            dsm.DataStateChangeEvent += new ClassDefine.DataStateChangeDelegate(dsm_DataStateChangeEvent);
            tmd.DataSource.PositionChanged += new EventHandler(position_Change);
            dsm.QueryDataEvent += new QueryDataDelegate(dsm_QueryDataEvent);
            dsm.PaginationInfoEvent += new DataSourceManagerImpl.PaginationInfoDelegate(dsm_PaginationInfoEvent);
            // The text box handler is attached only when the position widgets are in use.
            if (ShowPlabel == "是")
            {
                ShowText.EditValueChanged += new EventHandler(text_Change);
            }
        }
        #endregion

        #region IDataToolBar 成员
        /// <summary>
        /// 在工具条上构建扩展按钮
        /// </summary>
        /// <param name="vBar">工具条</param>
        public void CreateBarItem(DevExpress.XtraBars.Bar vBar)
        {
            // Reads ShowPlabel, showexout, IsShowExcelImportMenu and CustomMenus, so these must be
            // set before this call. Items are added left to right, and a true beginGroup starts a
            // new group.
            if (ShowPlabel == "是")
            {
                //移动到第：
                addNewItem(vBar, LableOne, "LableOne", "移动到第:", false);
                LableOne.Border = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;

                // The text editor is assigned before the item is placed on the bar.
                ShowText.Edit = ed;
                addNewItem(vBar, ShowText, "ShowText", "", false);

                //条
                addNewItem(vBar, LableTwo, "LableTwo", "条", false);

                //当前记录:
                vBar.ItemLinks.Add(LableFour, false);

            }

            //第一条
            addNewItem(vBar, btnFirst, "btnFirst", "第一条", true);
            btnFirst.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(btnFirst_ItemClick);
            // Glyphs are looked up by the key names set on the designer's image list.
            btnFirst.Glyph = dataInputImageList.Images["btnFirst"];
            btnFirst.Hint = "第一条";

            //上一条
            addNewItem(vBar, btnPrevious, "btnPrevious", "上一条", false);
            btnPrevious.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(btnPrevious_ItemClick);
            btnPrevious.Glyph = dataInputImageList.Images["btnPrevious"];
            btnPrevious.Hint = "上一条";

            //下一条
            addNewItem(vBar, btnNext, "btnNext", "下一条", false);
            btnNext.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(btnNext_ItemClick);
            btnNext.Glyph = dataInputImageList.Images["btnNext"];
            btnNext.Hint = "下一条";

            //最后一条
            addNewItem(vBar, btnLast, "btnLast", "最后一条", false);
            btnLast.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(btnLast_ItemClick);
            btnLast.Glyph = dataInputImageList.Images["btnLast"];
            btnLast.Hint = "最后一条";

            //增加
            addNewItem(vBar, btnAdd, "btnAdd", "添加", true);
            btnAdd.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(btnAdd_ItemClick);
            btnAdd.Glyph = dataInputImageList.Images["btnAdd"];
            btnAdd.Hint = "添加";

            //修改
            addNewItem(vBar, btnModify, "btnModify", "修改", false);
            btnModify.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(btnModify_ItemClick);
            btnModify.Glyph = dataInputImageList.Images["btnModify"];
            btnModify.Hint = "修改";

            //删除
            addNewItem(vBar, btnDelete, "btnDelete", "删除", false);
            btnDelete.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(btnDelete_ItemClick);
            btnDelete.Glyph = dataInputImageList.Images["btnDelete"];
            btnDelete.Hint = "删除";

            //更新
            addNewItem(vBar, btnUpdate, "btnUpdate", "刷新", false);
            btnUpdate.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(btnUpdate_ItemClick);
            btnUpdate.Glyph = dataInputImageList.Images["btnUpdate"];
            btnUpdate.Hint = "刷新";

            //保存
            addNewItem(vBar, btnSave, "btnSave", "保存", true);
            btnSave.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(btnSave_ItemClick);
            btnSave.Glyph = dataInputImageList.Images["btnSave"];
            btnSave.Hint = "保存";

            //取消
            addNewItem(vBar, btnCancel, "btnCancel", "取消", false);
            btnCancel.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(btnCancel_ItemClick);
            btnCancel.Glyph = dataInputImageList.Images["btnCancel"];
            btnCancel.Hint = "取消";

            //下一页
            addNewItem(vBar, btnNextPage, "btnNextPage", "更多", true);
            btnNextPage.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(btnNextPage_ItemClick);
            btnNextPage.Glyph = dataInputImageList.Images["btnNextPage"];
            btnNextPage.Hint = "更多";

            //所有页
            addNewItem(vBar, btnAllPage, "btnAllPage", "全部", false);
            btnAllPage.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(btnAllPage_ItemClick);
            btnAllPage.Glyph = dataInputImageList.Images["btnAllPage"];
            btnAllPage.Hint = "全部";

            //导入excel
            addNewItem(vBar, btnImportExcel, "btnImportExcel", "导入Excel", true);
            btnImportExcel.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(btnImportExcel_ItemClick);
            btnImportExcel.Glyph = dataInputImageList.Images["btnImportExcel"];
            btnImportExcel.Hint = "导入excel文件";

            //导出excel
            if (_showexout == "是")
            {
                addNewItem(vBar, btnExportExcel, "btnExportExcel", "导出Excel", true);
                btnExportExcel.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(btnExportExcel_ItemClick);
                btnExportExcel.Glyph = dataInputImageList.Images["btnExportExcel"];
                btnExportExcel.Hint = "导出excel文件";
            }


            // Import is hidden unless this flag is "是"; SetBtnStatus and the CustomMenus XML can
            // still change it later.
            if (IsShowExcelImportMenu == "是") btnImportExcel.Visibility = BarItemVisibility.Always;
            else btnImportExcel.Visibility = BarItemVisibility.Never;

            //封装
            addNewItem(vBar, btnPacketage, "btnPacketage", "封装", true);
            // No click handler is attached to this item or to the next two.
            btnPacketage.Glyph = dataInputImageList.Images["btnPacketage"];
            btnPacketage.Hint = "封装";

            //解封装
            addNewItem(vBar, btnDepacketage, "btnDepacketage", "解封装", false);
            btnDepacketage.Glyph = dataInputImageList.Images["btnDepacketage"];
            btnDepacketage.Hint = "解封装";
            //复制
            addNewItem(vBar, btnCopy, "btnCopy", "复制", false);
            btnCopy.Glyph = dataInputImageList.Images["btnCopy"];
            btnCopy.Hint = "复制";

            //添加自定义菜单
            SetBtnStatus();
            // Runs after SetBtnStatus, so XML visibility settings override the hidden packetage
            // and copy items until the next SetBtnStatus call.
            SetCustomMenus(vBar);
        }
        /// <summary>
        /// 增加按钮
        /// </summary>
        /// <param name="vBar">按钮所属的Bar</param>
        /// <param name="barItem">按钮</param>
        /// <param name="name">按钮名称</param>
        /// <param name="caption">题头</param>
        /// <param name="beginGroup">是否分组</param>
        private void addNewItem(DevExpress.XtraBars.Bar vBar, BarItem barItem, string name, string caption, bool beginGroup)
        {
            // Names the item, captions it, gives it an id from the bar's manager, and links it to
            // the bar.
            barItem.Name = name;
            barItem.Caption = caption;
            // GetNewItemId returns an id that no other item of that bar manager uses.
            barItem.Id = vBar.Manager.GetNewItemId(); //超过9mb的内存造成，gdi句柄不足
            vBar.ItemLinks.Add(barItem, beginGroup);

        }
        /// <summary>
        /// Returns the parameter string set by the most recent custom-menu click, or null before
        /// any click.
        /// </summary>
        public string GetEventParameter()
        {
            return vEventParameter;
        }


        /// <summary>
        /// Dispatches by exact, case-sensitive method name. It returns "True" for a handled call,
        /// "False" for an unknown name, and the exception message if a call throws.
        /// </summary>
        public string Invoke(string MethodName, string Parameter)
        {
            try
            {
                switch (MethodName)
                {

                    case "SetDataSourcePurview":
                        {
                            SetDataSourcePurview(Parameter);
                            return "True";
                        }
                    case "SetCurrRowPurview":
                        {
                            SetCurrRowPurview(Parameter);
                            return "True";
                        }
                    case "DataSourceChange":
                        {
                            DataSourceChange(Parameter);
                            return "True";
                        }
                }
                return "False";
            }
            catch (System.Exception ex)
            {
                return ex.Message;
            }
        }
        /// <summary>
        /// 切换数据集
        /// </summary>
        /// <param name="value"></param>
        public void DataSourceChange(string value)
        {
            // Takes the text between the first '=' and the first ';', so "sjyid=T01;" gives "T01".
            // If ';' is missing or comes before '=', Substring throws and the call returns without
            // changing anything.
            if (value == "" || value == null) { return; }
            string dataSourceID;
            try//容错处理
            {
                int index1 = value.IndexOf('=');
                int index2 = value.IndexOf(';');
                dataSourceID = value.Substring(index1 + 1, index2 - index1 - 1);
            }
            catch (Exception)
            {
                return;
            }
            // Only the id changes here; metadata, table and buttons are not reloaded by this
            // method.
            if (this._dataSourceID != dataSourceID) { this._dataSourceID = dataSourceID; }
        }

        /// <summary>
        /// Most names are matched after trimming and ignoring case, while the two Excel menu flags
        /// need an exact match. Unknown names are ignored, a null value throws and is caught, and
        /// the result is always null.
        /// </summary>
        public string SetPropertyValue(string PropertyName, object PropertyValue)
        {
            string result;
            try
            {
                if (PropertyName.Trim().ToLower() == "custommenus")
                {
                    this.CustomMenus = PropertyValue.ToString();
                    result = null;
                }
                else if (PropertyName == "IsShowExcelImportMenu")
                {
                    FIsShowExcelImportMenu = PropertyValue.ToString();
                    result = null;
                }
                else if (PropertyName == "IsShowExcelExportMenu")
                {
                    FIsShowExcelExportMenu = PropertyValue.ToString();
                    result = null;
                }
                else if (PropertyName.Trim().ToLower() == "showexout")
                {
                    this.showexout = PropertyValue.ToString();
                    result = null;
                }
                else if (PropertyName.Trim().ToLower() == "xtid")
                {
                    this.XTID = PropertyValue.ToString();
                    result = null;
                }
                else if (PropertyName.Trim().ToLower() == "serverip")
                {
                    this.ServerIp = PropertyValue.ToString();
                    result = null;
                }
                else if (PropertyName.Trim().ToLower() == "serverid")
                {
                    this.ServerId = PropertyValue.ToString();
                    result = null;
                }
                else if (PropertyName.Trim().ToLower() == "port")
                {
                    this.Port = PropertyValue.ToString();
                    result = null;
                }
                else { result = null; }
            }
            catch
            {
                result = null;
            }
            return result;
        }

        private void SetCustomMenus(DevExpress.XtraBars.Bar vbar)
        {
            // Expects a CustomMenus root holding a DefaultMenus element, with items that each have
            // name and visible children, and an App element holding groups of menu items. Any
            // parsing error ends the whole method silently.
            if (string.IsNullOrEmpty(_CustomMenus)) return;
            try
            {
                XmlDocument doc = new XmlDocument();
                doc.XmlResolver = null;
                doc.LoadXml(_CustomMenus);
                XmlNode rootNode = doc.SelectSingleNode("CustomMenus");
                XmlNodeList rootNodes = rootNode.ChildNodes;

                foreach (XmlNode xNode in rootNodes)
                {
                    string rootName = xNode.Name;
                    if (rootName == "DefaultMenus")//默认菜单
                    {
                        // The first DefaultMenus element is found by absolute path, not through
                        // xNode.
                        XmlNode itemNode = doc.SelectSingleNode("/CustomMenus/DefaultMenus");
                        if (itemNode != null && itemNode.ChildNodes.Count > 0)
                        {
                            XmlNodeList itemNodes = itemNode.ChildNodes;
                            foreach (XmlNode item in itemNodes)
                            {
                                // An item without name or visible throws, and the outer catch
                                // stops all further processing.
                                string nodename = item.SelectSingleNode("name").InnerText;
                                string isVisible = item.SelectSingleNode("visible").InnerText;
                                switch (nodename)
                                {
                                    case "move":
                                        // Only the lowercase string "true" shows the items, and
                                        // any other value hides them.
                                        if (isVisible == "true")
                                        {
                                            LableOne.Visibility = DevExpress.XtraBars.BarItemVisibility.Always;
                                            LableTwo.Visibility = DevExpress.XtraBars.BarItemVisibility.Always;
                                            LableFour.Visibility = DevExpress.XtraBars.BarItemVisibility.Always;
                                            ShowText.Visibility = DevExpress.XtraBars.BarItemVisibility.Always;
                                            btnFirst.Visibility = DevExpress.XtraBars.BarItemVisibility.Always;
                                            btnPrevious.Visibility = DevExpress.XtraBars.BarItemVisibility.Always;
                                            btnNext.Visibility = DevExpress.XtraBars.BarItemVisibility.Always;
                                            btnLast.Visibility = DevExpress.XtraBars.BarItemVisibility.Always;
                                        }
                                        else
                                        {
                                            LableOne.Visibility = DevExpress.XtraBars.BarItemVisibility.Never;
                                            LableTwo.Visibility = DevExpress.XtraBars.BarItemVisibility.Never;
                                            LableFour.Visibility = DevExpress.XtraBars.BarItemVisibility.Never;
                                            ShowText.Visibility = DevExpress.XtraBars.BarItemVisibility.Never;
                                            btnFirst.Visibility = DevExpress.XtraBars.BarItemVisibility.Never;
                                            btnPrevious.Visibility = DevExpress.XtraBars.BarItemVisibility.Never;
                                            btnNext.Visibility = DevExpress.XtraBars.BarItemVisibility.Never;
                                            btnLast.Visibility = DevExpress.XtraBars.BarItemVisibility.Never;
                                        }
                                        break;
                                    case "add":
                                        if (isVisible == "true") btnAdd.Visibility = DevExpress.XtraBars.BarItemVisibility.Always;
                                        else btnAdd.Visibility = DevExpress.XtraBars.BarItemVisibility.Never;
                                        break;
                                    case "modify":
                                        if (isVisible == "true") btnModify.Visibility = DevExpress.XtraBars.BarItemVisibility.Always;
                                        else btnModify.Visibility = DevExpress.XtraBars.BarItemVisibility.Never;
                                        break;
                                    case "delete":
                                        if (isVisible == "true") btnDelete.Visibility = DevExpress.XtraBars.BarItemVisibility.Always;
                                        else btnDelete.Visibility = DevExpress.XtraBars.BarItemVisibility.Never;
                                        break;
                                    case "update":
                                        if (isVisible == "true") btnUpdate.Visibility = DevExpress.XtraBars.BarItemVisibility.Always;
                                        else btnUpdate.Visibility = DevExpress.XtraBars.BarItemVisibility.Never;
                                        break;
                                    case "save":
                                        if (isVisible == "true") btnSave.Visibility = DevExpress.XtraBars.BarItemVisibility.Always;
                                        else btnSave.Visibility = DevExpress.XtraBars.BarItemVisibility.Never;
                                        break;
                                    case "cancel":
                                        if (isVisible == "true") btnCancel.Visibility = DevExpress.XtraBars.BarItemVisibility.Always;
                                        else btnCancel.Visibility = DevExpress.XtraBars.BarItemVisibility.Never;
                                        break;
                                    case "excelImport":
                                        if (isVisible == "true") btnImportExcel.Visibility = DevExpress.XtraBars.BarItemVisibility.Always;
                                        else btnImportExcel.Visibility = DevExpress.XtraBars.BarItemVisibility.Never;
                                        break;
                                    case "excelExport":
                                        if (isVisible == "true") btnExportExcel.Visibility = DevExpress.XtraBars.BarItemVisibility.Always;
                                        else btnExportExcel.Visibility = DevExpress.XtraBars.BarItemVisibility.Never;
                                        break;
                                    case "packetage":
                                        if (isVisible == "true") btnPacketage.Visibility = DevExpress.XtraBars.BarItemVisibility.Always;
                                        else btnPacketage.Visibility = DevExpress.XtraBars.BarItemVisibility.Never;
                                        break;
                                    case "depacketage":
                                        if (isVisible == "true") btnDepacketage.Visibility = DevExpress.XtraBars.BarItemVisibility.Always;
                                        else btnDepacketage.Visibility = DevExpress.XtraBars.BarItemVisibility.Never;
                                        break;
                                    case "copy":
                                        if (isVisible == "true") btnCopy.Visibility = DevExpress.XtraBars.BarItemVisibility.Always;
                                        else btnCopy.Visibility = DevExpress.XtraBars.BarItemVisibility.Never;
                                        break;
                                }
                            }
                        }
                    }
                    else//其他菜单
                    {
                        // /CustomMenus/App is processed again for each root child that is not
                        // DefaultMenus, so its items are added once per such child.
                        XmlNode appNode = doc.SelectSingleNode("/CustomMenus/App");
                        if (appNode != null && appNode.ChildNodes.Count > 0)
                        {
                            XmlNodeList appNodes = appNode.ChildNodes;//自定义类型的菜单Report Count Sum
                            foreach (XmlNode _node in appNodes)
                            {
                                // Empty groups are skipped, and the group's element name becomes
                                // the menu type, such as Report.
                                if (_node.ChildNodes.Count > 0)
                                {
                                    string type = _node.Name;
                                    CreateCustomMenus(_node, type, vbar);
                                }
                            }
                        }
                    }

                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Walks one level of XML and recurses into nodes that have children. Leaf nodes become
        /// clickable buttons tagged with their MenuProperty, and inner nodes become submenus. Items
        /// directly under a Report, Count or Sum group go onto the bar itself, and deeper items go
        /// into subItem.
        /// </summary>
        private void CreateCustomMenus(XmlNode rootMenu, string type, DevExpress.XtraBars.Bar menubar)
        {
            string RootName = rootMenu.Name;
            XmlNodeList xNodes = rootMenu.ChildNodes;
            foreach (XmlNode node in xNodes)
            {
                MenuProperty menupro = new MenuProperty();
                menupro.type = type;
                XmlAttributeCollection attributes = node.Attributes;
                foreach (XmlAttribute attr in attributes)
                {
                    switch (attr.Name)
                    {
                        case "name":
                            menupro.name = attr.InnerText;
                            break;
                        case "caption":
                            menupro.caption = attr.InnerText;
                            break;
                        case "zjdy":
                            menupro.zjdy = attr.InnerText;
                            break;
                        case "cqsj":
                            menupro.cqsj = attr.InnerText;
                            break;
                        case "mxSjy":
                            menupro.mxSjy = attr.InnerText;
                            break;
                        case "sjyId":
                            menupro.sjyId = attr.InnerText;
                            break;
                        case "zyid":
                            menupro.zyid = attr.InnerText;
                            break;
                        default:
                            // An attribute not listed here returns from this level at once, so
                            // this node and its remaining siblings are not created.
                            return;
                    }
                }
                if (node.ChildNodes.Count == 0)
                {
                    btnItem = new BarButtonItem();
                    btnItem.Id = menubar.Manager.GetNewItemId();
                    btnItem.ItemClick += new ItemClickEventHandler(BarItem_ItemClick);
                    // The XPath @name selects the attribute, so a node missing name or caption
                    // throws and ends SetCustomMenus.
                    btnItem.Name = node.SelectSingleNode("@name").InnerText;
                    btnItem.Caption = node.SelectSingleNode("@caption").InnerText;
                    // Stores a boxed copy of the struct, which BarItem_ItemClick unboxes.
                    btnItem.Tag = menupro;
                    if (RootName == "Report" || RootName == "Count" || RootName == "Sum")
                    {
                        menubar.ItemLinks.Add(btnItem);
                    }
                    else
                    {
                        subItem.ItemLinks.Add(btnItem);
                    }
                }
                else
                {
                    BarSubItem item = new BarSubItem();
                    item.Id = menubar.Manager.GetNewItemId();
                    item.Name = node.SelectSingleNode("@name").InnerText;
                    item.Caption = node.SelectSingleNode("@caption").InnerText;
                    item.Tag = menupro;
                    if (RootName == "Report" || RootName == "Count" || RootName == "Sum")
                    {
                        menubar.ItemLinks.Add(item);
                    }
                    else
                    {
                        subItem.ItemLinks.Add(item);
                    }
                    // The new submenu becomes the parent for the items added by the recursive
                    // call.
                    subItem = item;
                    CreateCustomMenus(node, type, menubar);
                }
            }
        }
        #endregion
    }
}
