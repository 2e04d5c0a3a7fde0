<%@ Page Language="C#" CodeFile="DieuHanhThi.aspx.cs" Inherits="DieuHanhThi" %>
<%@ Register Assembly="DevExpress.Web.ASPxEditors" Namespace="DevExpress.Web.ASPxEditors" TagPrefix="dxe" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>Điều hành thi</title>
<script type="text/javascript">
// Ghi ID các thí sinh được chọn vào ô ẩn trước khi Cập nhật
function sGhiID(hd, chon) {
    var ids = [], op = document.querySelectorAll(chon);
    for (var i = 0; i < op.length; i++) ids.push(op[i].value);
    document.getElementById(hd).value = ids.join(',');
}
</script>
</head>
<body><form id="form1" runat="server">
<dxe:ASPxComboBox ID="cboPhongThi" runat="server" AutoPostBack="true" OnSelectedIndexChanged="cboPhongThi_SelectedIndexChanged" />
<asp:Button ID="btnChon" runat="server" Text="Chọn" OnClick="btnChon_Click" />
<asp:HiddenField ID="hdId" runat="server" />
<asp:HiddenField ID="hdIdChoPhepThi" runat="server" />
<asp:HiddenField ID="hdIdHuyBoThi" runat="server" />
<table><tr>
<td>Đăng ký <asp:Label ID="lbSL0" runat="server" /><br /><dxe:ASPxListBox ID="lstDuThi0" runat="server" SelectionMode="Multiple" TextField="HoTen" /></td>
<td>Đăng nhập <asp:Label ID="lbSL1" runat="server" /><br /><dxe:ASPxListBox ID="lstDuThi1" runat="server" SelectionMode="Multiple" TextField="HoTen" /></td>
<td>Vào thi <asp:Label ID="lbSL2" runat="server" /><br /><dxe:ASPxListBox ID="lstDuThi2" runat="server" SelectionMode="Multiple" TextField="HoTen" /></td>
<td>Đang thi <asp:Label ID="lbSL3" runat="server" /><br /><dxe:ASPxListBox ID="lstDuThi3" runat="server" SelectionMode="Multiple" TextField="HoTen" /></td>
<td>Hoàn thành <asp:Label ID="lbSL4" runat="server" /><br /><dxe:ASPxListBox ID="lstDuThi4" runat="server" SelectionMode="Multiple" TextField="HoTen" /></td>
</tr></table>
<asp:Button ID="btnCapNhat" runat="server" Text="Cập nhật" OnClick="btnCapNhat_Click"
    OnClientClick="sGhiID('hdIdChoPhepThi', '#lstDuThi1 :checked'); sGhiID('hdIdHuyBoThi', '#lstDuThi2 :checked, #lstDuThi3 :checked');" />
<asp:Button ID="btnThoat" runat="server" Text="Thoát" OnClick="btnThoat_Click" />
</form></body>
</html>
