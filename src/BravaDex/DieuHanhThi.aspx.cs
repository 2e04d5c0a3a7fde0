/*
 * Runs an exam-room control page. The user picks a room from a combo box that lists unlocked rooms
 * for the user_id request value. The page then shows that room's candidates in five lists, one per
 * exam status, with a count beside each. The chosen room ID is kept in the hidden field hdId, and
 * every postback reads it to rebuild the lists. The update button moves the IDs posted in two
 * hidden fields between statuses with two UPDATE statements, then reloads the lists. The running
 * and finished lists also show start, end and remaining times computed in SQL.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using DRAVATRO.Library.Common;
using DevExpress.Web.ASPxEditors;

public partial class DieuHanhThi : BasePage
{
    #region Property
    private Utils ut = new Utils();
    #endregion
    #region Trang
    /// <summary>
    /// On the first request only the room combo is filled; every postback rebuilds the five lists
    /// from the room stored in hdId.
    /// </summary>
    protected override void PageLoad(object sender, EventArgs e)
    {
        if(!IsPostBack)
        {
            LoadData();
        }
        else
        {
            sLoad5CuaSoDieuKhien();
        }
    }
    #endregion
    #region Xử lý dữ liệu
    private void LoadData()
    {
        // Single quotes in user_id are doubled before the value goes inside the SQL string
        // literal, and a missing value becomes an empty string.
        string Sql = string.Format("SELECT ID,Ten FROM tblPhongThi WHERE IDQuanLyThi='{0}' and Locked<>1 ORDER BY ID",(Request["user_id"] ?? string.Empty).Replace("'", "''"));
        ut.LoadComboBox(cboPhongThi,Sql,0,"[Chọn phòng thi]",true);
    }
    /// <summary>
    /// Turns a comma-separated ID list into an integer list for SQL IN, dropping entries that don't
    /// parse, so " 4, x,7" gives "4,7". Empty input, or input with no valid entry, gives "NULL", so
    /// IN (NULL) matches no row and the UPDATE changes nothing.
    /// </summary>
    private static string sLocDanhSachID(string value)
    {
        if (string.IsNullOrEmpty(value))
            return "NULL";
        List<string> ids = new List<string>();
        foreach (string s in value.Split(','))
        {
            int id;
            if (int.TryParse(s.Trim(), out id))
                ids.Add(id.ToString());
        }
        return ids.Count > 0 ? string.Join(",", ids.ToArray()) : "NULL";
    }
    #endregion
    #region Xử lý sự kiện
    protected void btnThoat_Click(object sender, EventArgs e)
    {
        Response.Redirect(Utils.HomeURL);
    }
    #endregion

    private void sLoad5CuaSoDieuKhien()
    {
        #region Khoi tao
        int IDPhongThi = ut.getInt(hdId.Value);
        // The first three status lists are bound before the other two so that all five Items
        // counts read at the end are current.
        sLoadDSDuThi_3TrangThaiDau(IDPhongThi);
        // Start and end times are stored as seconds. Adding 25200 (7 hours) and converting with
        // style 114 gives hh:mi:ss, cut to 8 characters, on the same 07:00 base used in
        // ThoiGianThiTinh.
        string T_BatDau="left(CONVERT(varchar, DATEADD(s, tblDSDuThi.T_BatDau+25200, 0), 114),8) AS T_BatDau", 
            T_KetThuc="left(CONVERT(varchar, DATEADD(s, tblDSDuThi.T_KetThuc+25200, 0), 114),8) AS T_KetThuc";
        // Remaining seconds are the allowed minutes times 60, minus the seconds since T_BatDau,
        // with the current time counted from 1970-01-01 07:00:00. For example, 45 minutes started
        // 600 s ago gives 2700 - 600 = 2100.
        string ThoiGianThiTinh="tblCauTrucDeThi.ThoiGianLamBai*60 - (DATEDIFF(s, '1970-01-01 07:00:00', GETDATE()) - tblDSDuThi.T_BatDau)";
        // Splits that value into hours, minutes and seconds with no zero padding, so 2100 gives
        // "0:35:0".
        string T_ConLai=string.Format("convert(varchar,convert(integer,({0})/3600))+ ':' + convert(varchar,convert(integer,(abs({0})%3600)/60)) + ':' + convert(varchar,convert(integer,(abs({0})%60))) AS T_ConLai",ThoiGianThiTinh);
        #endregion
        #region Trang thái DuThi=3/Dang thi
        string Sql = @"SELECT     tblDSDuThi.ID, tblDSDuThi.SoBaoDanh, account.HoDem + ' ' + account.Ten AS HoTen, account.NgaySinh, account.GioiTinh, 
                      {0}, {1}, {2}, tblDSDuThi.Diem, tblCauTrucDeThi.ThoiGianLamBai, tblDSDuThi.IDPhongThi
FROM         tblDSDuThi INNER JOIN
                      tblPhongThi ON tblDSDuThi.IDPhongThi = tblPhongThi.ID INNER JOIN
                      tblCauTrucDeThi ON tblPhongThi.IDCauTrucDeThi = tblCauTrucDeThi.ID INNER JOIN
                      account ON tblDSDuThi.NguoiDung = account.id
WHERE     (tblDSDuThi.IDPhongThi = {3}) AND (tblDSDuThi.TrangThai = 3)
ORDER BY tblDSDuThi.SoBaoDanh";
        Sql = string.Format(Sql, T_BatDau, T_KetThuc, T_ConLai, IDPhongThi);
        DataTable dt = ut.getDataTable(Sql);
        ut.fView(dt, "HoTen");
        lstDuThi3.DataSource = dt;
        lstDuThi3.ValueField = "ID";
        lstDuThi3.DataBind();
        #endregion
        #region Trang thái DuThi=4/Hoan thanh bai thi
        Sql = @"SELECT     tblDSDuThi.ID, tblDSDuThi.SoBaoDanh, account.HoDem + ' ' + account.Ten AS HoTen, account.NgaySinh, account.GioiTinh, 
                      {0}, {1}, tblDSDuThi.Diem, tblCauTrucDeThi.ThoiGianLamBai, tblDSDuThi.IDPhongThi
FROM         tblDSDuThi INNER JOIN
                      tblPhongThi ON tblDSDuThi.IDPhongThi = tblPhongThi.ID INNER JOIN
                      tblCauTrucDeThi ON tblPhongThi.IDCauTrucDeThi = tblCauTrucDeThi.ID INNER JOIN
                      account ON tblDSDuThi.NguoiDung = account.id
WHERE     (tblDSDuThi.IDPhongThi = {2}) AND (tblDSDuThi.TrangThai = 4)
ORDER BY tblDSDuThi.SoBaoDanh";
        Sql = string.Format(Sql, T_BatDau, T_KetThuc, IDPhongThi);
        dt = ut.getDataTable(Sql);
        ut.fView(dt, "HoTen");
        lstDuThi4.DataSource = dt;
        lstDuThi4.ValueField = "ID";
        lstDuThi4.DataBind();

        #endregion
        // These counts are read after every DataBind call, so each label shows the number of rows
        // just bound.
        lbSL0.Text = string.Format("({0})", lstDuThi0.Items.Count);
        lbSL1.Text = string.Format("({0})", lstDuThi1.Items.Count);
        lbSL2.Text = string.Format("({0})", lstDuThi2.Items.Count);
        lbSL3.Text = string.Format("({0})", lstDuThi3.Items.Count);
        lbSL4.Text = string.Format("({0})", lstDuThi4.Items.Count);
    }
    private void sLoadDSDuThi_3TrangThaiDau(int IDPhongThi)
    {
        // All three SELECTs run in one batch. The DataSet's tables come back in statement order,
        // so Tables[0], [1] and [2] hold Alow, Logined and OKOpenKey.
        string Sql = string.Format(@"SELECT     tblDSDuThi.ID, tblDSDuThi.SoBaoDanh, account.HoDem + ' ' + account.Ten AS HoTen, account.NgaySinh, account.GioiTinh, 
                      tblDSDuThi.IDPhongThi, tblDSDuThi.TrangThai
FROM         tblDSDuThi INNER JOIN
                      account ON tblDSDuThi.NguoiDung = account.id
                    WHERE     (tblDSDuThi.IDPhongThi = {0}) AND (tblDSDuThi.TrangThai = {1})
                    ORDER BY tblDSDuThi.SoBaoDanh;", IDPhongThi, (int)TrangThaiThi.Alow);
        Sql += string.Format(@"SELECT     tblDSDuThi.ID, tblDSDuThi.SoBaoDanh, account.HoDem + ' ' + account.Ten AS HoTen, account.NgaySinh, account.GioiTinh, 
                      tblDSDuThi.IDPhongThi, tblDSDuThi.TrangThai
FROM         tblDSDuThi INNER JOIN
                      account ON tblDSDuThi.NguoiDung = account.id
                    WHERE     (tblDSDuThi.IDPhongThi = {0}) AND (tblDSDuThi.TrangThai = {1})
                    ORDER BY tblDSDuThi.SoBaoDanh;", IDPhongThi, (int)TrangThaiThi.Logined);
        Sql += string.Format(@"SELECT     tblDSDuThi.ID, tblDSDuThi.SoBaoDanh, account.HoDem + ' ' + account.Ten AS HoTen, account.NgaySinh, account.GioiTinh, 
                      tblDSDuThi.IDPhongThi, tblDSDuThi.TrangThai
FROM         tblDSDuThi INNER JOIN
                      account ON tblDSDuThi.NguoiDung = account.id
                    WHERE     (tblDSDuThi.IDPhongThi = {0}) AND (tblDSDuThi.TrangThai = {1})
                    ORDER BY tblDSDuThi.SoBaoDanh;", IDPhongThi, (int)TrangThaiThi.OKOpenKey);
        DataSet ds = ut.getDataSet(Sql);
        ut.fView(ds.Tables[0], "HoTen");
        ut.fView(ds.Tables[1], "HoTen");
        ut.fView(ds.Tables[2], "HoTen");
        lstDuThi0.DataSource = ds.Tables[0];
        lstDuThi1.DataSource = ds.Tables[1];
        lstDuThi2.DataSource = ds.Tables[2];

        lstDuThi0.ValueField = "ID";
        lstDuThi1.ValueField = "ID";
        lstDuThi2.ValueField = "ID";

        lstDuThi0.DataBind();
        lstDuThi1.DataBind();
        lstDuThi2.DataBind();
    }
    protected void btnChon_Click(object sender, EventArgs e)
    {
        
    }
    protected void btnCapNhat_Click(object sender, EventArgs e)
    {
        #region Xu ly vao phong thi
        // Only rows still in Logined move to OKOpenKey; listed IDs in any other status are left
        // unchanged.
        string Sql = string.Format("UPDATE tblDSDuThi SET TrangThai={0} WHERE TrangThai={1} and ID IN ({2})", 
            (int)TrangThaiThi.OKOpenKey,(int)TrangThaiThi.Logined, sLocDanhSachID(hdIdChoPhepThi.Value));
        ut.ExecuteSQL(Sql);
        #endregion
        #region Xu ly cam vao phong thi
        // Runs after the first update, so an ID in both hidden lists is tested against its new
        // status. Rows at or above Completed are never reset to Alow.
        Sql = string.Format("UPDATE tblDSDuThi SET TrangThai={0} WHERE TrangThai<{1} and ID IN ({2})",
            (int)TrangThaiThi.Alow, (int)TrangThaiThi.Completed,sLocDanhSachID(hdIdHuyBoThi.Value));
        ut.ExecuteSQL(Sql);
        #endregion

        // Reloads the lists so they show the statuses just written.
        sLoad5CuaSoDieuKhien();
    }
    protected void cboPhongThi_SelectedIndexChanged(object sender, EventArgs e)
    {
        // A zero ID returns early and keeps hdId and the lists as they were.
        int ID = ut.getInt(ut.getValueComboBox(cboPhongThi));
        if (ID == 0)
            return;
        hdId.Value = ID.ToString();
        sLoad5CuaSoDieuKhien();

    }
}
