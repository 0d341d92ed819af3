using System;
using System.Data.OracleClient;
using System.Windows;
using System.Windows.Input;

namespace WPFExcelReport {
    
    public partial class CYMEVAN : ReflectionStudio.Components.UserControls.DocumentBase {
        
        public global::System.Data.OracleClient.OracleCommand orlReadCommand = new global::System.Data.OracleClient.OracleCommand();
        
        public global::System.Data.OracleClient.OracleConnection OracleDB;
        
        public global::System.Data.DataSet setUI = new global::System.Data.DataSet();
        
        public global::IntexReptServBLClient proxy;
        
        private string fromshippingdate = "";
        
        private string endshippingdate = "";
        
        private string fromdate = "";
        
        private string enddate = "";
        
        private System.Collections.Generic.Dictionary<string, object> dicParamater;

        public System.Data.DataSet dsResult;

        private global::WPFExcelReport.CYMEVANData m_Data;

        private global::WPFExcelReport.CYMEVANData m_DataX;
        
        public System.Data.DataSet dsParamaters;
        
        public System.Data.DataRow dwABPOS;
        
        public System.Data.DataRow dwVKPOS;
        
        public global::INTEX.DataBase.Tools.INTEXDBC INTEXDBC;
        
        private System.Data.DataRow dwUI;
        
        private System.Data.DataTable tableUI;
        
        public CYMEVAN() {
            this.InitializeComponent();
            this.Name = "工艺用纱表";
        }
        
        public override void SetUp(System.Collections.Generic.Dictionary<string, object> dicParamater) {
            base.SetUp(dicParamater);
            this.InitializeComponent();
            this.dicParamater = dicParamater;
            OracleDB=(System.Data.OracleClient.OracleConnection)dicParamater["OracleDB"];
            dsParamaters=(System.Data.DataSet)dicParamater["dsParamaters"];
            proxy=(IntexReptServBLClient)dicParamater["proxy"];
            orlReadCommand = OracleDB.CreateCommand();
            orlReadCommand.Parameters.Add("OrdNum", OracleType.NVarChar).Value = "";
            m_Data = new CYMEVANData();
            m_Data.OracleDB=OracleDB;
            m_Data.proxy=proxy;
            INTEXDBC = new INTEX.DataBase.Tools.INTEXDBC(OracleDB, proxy);

            tableUI = new System.Data.DataTable("UIData");
            tableUI.Columns.Add("ARTICLE", typeof(string));
            tableUI.Columns.Add("COLOR", typeof(string));
            tableUI.Columns.Add("COLORE", typeof(string));
            tableUI.Columns.Add("COLOR1", typeof(string));
            tableUI.Columns.Add("COLOR2", typeof(string));
            tableUI.Columns.Add("COLOR3", typeof(string));
            tableUI.Columns.Add("COLOR4", typeof(string));
            tableUI.Columns.Add("COLOR5", typeof(string));
            tableUI.Columns.Add("COLOR6", typeof(string));
            tableUI.Columns.Add("COLOR7", typeof(string));
            tableUI.Columns.Add("COLOR8", typeof(string));
            tableUI.Columns.Add("COLOR9", typeof(string));
            tableUI.Columns.Add("COLOR10", typeof(string));
            tableUI.Columns.Add("COLOR11", typeof(string));
            tableUI.Columns.Add("COLOR12", typeof(string));
            tableUI.Columns.Add("COLOR13", typeof(string));
            tableUI.Columns.Add("COLOR14", typeof(string));
            tableUI.Columns.Add("COLOR15", typeof(string));
            tableUI.Columns.Add("COLOR16", typeof(string));
            tableUI.Columns.Add("COLOR17", typeof(string));
            tableUI.Columns.Add("COLOR18", typeof(string));
            tableUI.Columns.Add("COLOR19", typeof(string));
            tableUI.Columns.Add("COLOR20", typeof(string));

        }
        
        #region 初始化界面数据
        private void InitDataBinding() {
        }
        #endregion 初始化界面数据

        private void Window_Loaded(object sender, System.Windows.RoutedEventArgs e) {
            try {
                dwUI=tableUI.NewRow();
                InitDataBinding();
                txtARTICLE.Focus();
            } catch (Exception ex) {
                ReflectionStudio.Core.Events.Tracer.Error(ex.StackTrace, ex);
            }
        }
        
        #region 查询
        private void btnQuery_Click(object sender, EventArgs e) {
            System.Data.DataSet setResult=new System.Data.DataSet();
            try {
                setUI.Clear();
                setUI.AcceptChanges();

                string ARTICLE=txtARTICLE.Text.Trim();
                string COLOR=m_Data.Right("00"+txtCOLOR.Text.Trim(),2);
                string COLORE=m_Data.Right("00"+txtCOLORE.Text.Trim(),2);
                string COLOR1=m_Data.Right("00"+txtCOLOR1.Text.Trim(),2);
                string COLOR2=m_Data.Right("00"+txtCOLOR2.Text.Trim(),2);
                string COLOR3=m_Data.Right("00"+txtCOLOR3.Text.Trim(),2);
                string COLOR4=m_Data.Right("00"+txtCOLOR4.Text.Trim(),2);
                string COLOR5=m_Data.Right("00"+txtCOLOR5.Text.Trim(),2);
                string COLOR6=m_Data.Right("00"+txtCOLOR6.Text.Trim(),2);
                string COLOR7=m_Data.Right("00"+txtCOLOR7.Text.Trim(),2);
                string COLOR8=m_Data.Right("00"+txtCOLOR8.Text.Trim(),2);
                string COLOR9=m_Data.Right("00"+txtCOLOR9.Text.Trim(),2);
                string COLOR10 = m_Data.Right("00" + txtCOLOR10.Text.Trim(), 2);
                string COLOR11 = m_Data.Right("00" + txtCOLOR11.Text.Trim(), 2);
                string COLOR12 = m_Data.Right("00" + txtCOLOR12.Text.Trim(), 2);
                string COLOR13 = m_Data.Right("00" + txtCOLOR13.Text.Trim(), 2);
                string COLOR14 = m_Data.Right("00" + txtCOLOR14.Text.Trim(), 2);
                string COLOR15 = m_Data.Right("00" + txtCOLOR15.Text.Trim(), 2);
                string COLOR16 = m_Data.Right("00" + txtCOLOR16.Text.Trim(), 2);
                string COLOR17 = m_Data.Right("00" + txtCOLOR17.Text.Trim(), 2);
                string COLOR18 = m_Data.Right("00" + txtCOLOR18.Text.Trim(), 2);
                string COLOR19 = m_Data.Right("00" + txtCOLOR19.Text.Trim(), 2);
                string COLOR20 = m_Data.Right("00" + txtCOLOR20.Text.Trim(), 2);

                dwUI["ARTICLE"]=ARTICLE;
                dwUI["COLOR"]=COLOR;
                dwUI["COLORE"]=COLORE;
                dwUI["COLOR1"]=COLOR1;
                dwUI["COLOR2"]=COLOR2;
                dwUI["COLOR3"]=COLOR3;
                dwUI["COLOR4"]=COLOR4;
                dwUI["COLOR5"]=COLOR5;
                dwUI["COLOR6"]=COLOR6;
                dwUI["COLOR7"]=COLOR7;
                dwUI["COLOR8"]=COLOR8;
                dwUI["COLOR9"]=COLOR9;
                dwUI["COLOR10"] = COLOR10;
                dwUI["COLOR11"] = COLOR11;
                dwUI["COLOR12"] = COLOR12;
                dwUI["COLOR13"] = COLOR13;
                dwUI["COLOR14"] = COLOR14;
                dwUI["COLOR15"] = COLOR15;
                dwUI["COLOR16"] = COLOR16;
                dwUI["COLOR17"] = COLOR17;
                dwUI["COLOR18"] = COLOR18;
                dwUI["COLOR19"] = COLOR19;
                dwUI["COLOR20"] = COLOR20;

                setResult=m_Data.BuildCYMEVANData(dwUI);
                setUI.Merge(setResult);
                dlgARTICLE.DataContext=setUI.Tables["ARTICLE"];
                dlgDYARN.DataContext=setUI.Tables["DYARN"];
            } catch (Exception ex) {
                ReflectionStudio.Core.Events.Tracer.Error(ex.StackTrace, ex);
            }
        }
        #endregion

        #region 打印预览
        private void btnPrintPreview_Click(object sender, RoutedEventArgs e) {
            try {
                CYMEVANReport m_rpt=new CYMEVANReport(dicParamater);
                m_rpt.dsSource=setUI;
                m_rpt.WriteExcelReport("OpenExcel");
            } catch (Exception ex) {
                ReflectionStudio.Core.Events.Tracer.Error(ex.StackTrace, ex);
            }
        }
        #endregion
        private void txtART_KeyUp(object sender, KeyEventArgs e) {
            if (e.Key!=Key.Return)
                return;
            btnQuery_Click(null,null);
        }
    }
}
namespace WPFExcelReport {
    
    #region 打印报表
    class CYMEVANReport:BaseReport {
        public System.Data.OracleClient.OracleCommand orlReadCommand = new System.Data.OracleClient.OracleCommand();
        public System.Data.OracleClient.OracleConnection OracleDB;
        public System.Data.DataSet setUI = new System.Data.DataSet();
        public global::IntexReptServBLClient proxy;
        private System.Collections.Generic.Dictionary<string, object> dicParamater;
        public System.Data.DataSet dsResult;
        public CYMEVANReport() {
        }
        public CYMEVANReport(System.Collections.Generic.Dictionary<string, object>dicParamater):base(dicParamater) {

            DocType=dicParamater["DocType"].ToString().Trim();
            strCompany=dicParamater["Company"].ToString().Trim();
            strExcelFile=dicParamater["ExcelFile"].ToString().Trim();

            columns.Add("ARTICLE");
            columns.Add("ART");
            columns.Add("FARBE");
            columns.Add("BEM");
            columns.Add("REQ");
            columns.Add("QTY");
        }
        private string ABPAUFFKRS;
        private string ABPAUFFLFD;
        private string ABPAUFFPOS;
        private string DocType;
        
        private string strCompany;
        private string strExcelFile;
        string CellName="";
        string CellValue="";
        #region 将数据填入Excel
        public void FillInExcelData(System.Collections.ArrayList columns,System.Data.DataSet setSource,int xStart = 2, int yStart = 1) {
            try {
                int x = xStart;
                int y = yStart;
                var dt = setSource.Tables["ARTICLE"];
                foreach (System.Data.DataRow row in dt.Rows) {
                    y = yStart;
                    foreach (string col in columns) {
                        exAgent.SetCellValue(x, y, row[col].ToString(), false);
                        y++;
                    }
                    x++;
                }
            }
            catch (Exception ex) {
                ReflectionStudio.Core.Events.Tracer.Error(ex.StackTrace, ex);
            }

        }
        #endregion

        #region 写报表
        public override void WriteExcelReport(string fileType) {
            string strSheetName="";
            string strFileTitle="";
            string sDocType="CYMEVAN";
            string strTemplateFile="C:\\intex.w\\Report\\"+strExcelFile;
            base.exAgent.Open(strTemplateFile);
            exAgent.strExcelFile=strExcelFile;
            string getDate = (DateTime.Now.Year.ToString() + DateTime.Now.Month.ToString() + DateTime.Now.Day.ToString());
            strFileTitle = "交期跟踪表" + getDate + ".xls";
            string dtCreate=DateTime.Now.ToShortTimeString().Replace(":", "_").Replace(" ", "_").Replace("/", "_");
            //创建新的Sheet页
            exAgent.CreateNewSheet(strFileTitle, sDocType, dtCreate, strSheetName, "");
            FillInExcelData(columns,dsSource,3,1);
            base.WriteExcelReport("OpenExcel");
        }
        #endregion
    }
    #endregion


   
}
