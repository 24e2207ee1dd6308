<%@ Page Language="C#" Inherits="IxveTix.cbbs_admin.htmleditor" AutoEventWireup="false" %>
<%@ Register TagPrefix="cbbs" TagName="nav" Src="nav.ascx" %>
<html>
<head><title>HTML editor</title><script type="text/javascript" src="../cbbs.js"></script>
<script type="text/javascript">var editorFieldName = '<%= HttpUtility.JavaScriptStringEncode(FormField) %>';</script></head>
<body onload="editorLoad()">
<form id="frmHtmlEditor" runat="server">
<cbbs:nav id="Navigation" runat="server" SelectedPage="" />
<h2>HTML editor</h2>
<textarea id="txtMessage" name="txtMessage" rows="20" cols="80"></textarea><br>
<a href="javascript:popupwindow('imagelookup','htmleditor_imagelookup.aspx','750','600')">Insert image</a><br>
<input type="button" value="OK" onclick="editorSave()"> <input type="button" value="Cancel" onclick="window.close()">
</form>
</body>
</html>
