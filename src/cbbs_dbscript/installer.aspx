<%@ Page Language="C#" Inherits="RalroNia.cbbs_dbscript.installer" AutoEventWireup="false" %>
<html>
<head>
<title>Forum database installer</title>
<script type="text/javascript">
function readyToInstall() {
	return confirm('Install the forum database now?');
}
function installErrors() {
	alert('Errors happened during the installation: read the results, mend the cause and install again.');
	return false;
}
</script>
</head>
<body>
<form id="Form1" runat="server">
<h1>Forum database installer</h1>

<asp:Panel id="pnlWelcome" runat="server">
<p>This wizard creates the forum's database: its tables, views, procedures, functions and default data.</p>
<asp:Button id="btnNextWelcome" runat="server" Text="Next &gt;" />
</asp:Panel>

<asp:Panel id="pnlSqlServer" runat="server" Visible="false">
<h2>Database server</h2>
<p>Server name or address: <asp:TextBox id="txtSqlServer" runat="server" />
<asp:RequiredFieldValidator id="rqfldSqlServer" runat="server" ControlToValidate="txtSqlServer" Display="Dynamic" ErrorMessage="Enter the database server." /></p>
<asp:Button id="btnPreviousSqlServer" runat="server" Text="&lt; Previous" CausesValidation="false" />
<asp:Button id="btnNextSqlServer" runat="server" Text="Next &gt;" />
</asp:Panel>

<asp:Panel id="pnlNewDatabase" runat="server" Visible="false">
<h2>Database</h2>
<p>Create a new database?
<asp:RadioButton id="rdoNewDbYes" runat="server" GroupName="NewDb" Text="Yes" Checked="true" />
<asp:RadioButton id="rdoNewDbNo" runat="server" GroupName="NewDb" Text="No, use an existing one" /></p>
<p>Database name: <asp:TextBox id="txtNewDatabase" runat="server" />
<asp:RequiredFieldValidator id="RequiredFieldValidator1" runat="server" ControlToValidate="txtNewDatabase" Display="Dynamic" ErrorMessage="Enter the database name." /></p>
<asp:Button id="btnPreviousNewDb" runat="server" Text="&lt; Previous" CausesValidation="false" />
<asp:Button id="btnNextNewDb" runat="server" Text="Next &gt;" />
</asp:Panel>

<asp:Panel id="pnlSaLoginDetails" runat="server" Visible="false">
<h2>Administrator login</h2>
<p>An administrator login (such as sa) that may create databases and logins.</p>
<p>Login: <asp:TextBox id="txtSaUser" runat="server" Text="sa" />
<asp:RequiredFieldValidator id="RequiredFieldValidator2" runat="server" ControlToValidate="txtSaUser" Display="Dynamic" ErrorMessage="Enter the administrator login." /></p>
<p>Password: <asp:TextBox id="txtSaPassword" runat="server" TextMode="Password" />
<asp:RequiredFieldValidator id="RequiredFieldValidator3" runat="server" ControlToValidate="txtSaPassword" Display="Dynamic" ErrorMessage="Enter the administrator password." /></p>
<asp:Button id="btnSaLoginPrevious" runat="server" Text="&lt; Previous" CausesValidation="false" />
<asp:Button id="btnSaLoginNext" runat="server" Text="Next &gt;" />
</asp:Panel>

<asp:Panel id="pnlNewLogin" runat="server" Visible="false">
<h2>Database login</h2>
<p>Create a new login for the forum?
<asp:RadioButton id="rdoNewLoginYes" runat="server" GroupName="NewLogin" Text="Yes" Checked="true" />
<asp:RadioButton id="rdoNewLoginNo" runat="server" GroupName="NewLogin" Text="No, use an existing one" /></p>
<asp:Button id="btnNewLoginPrevious" runat="server" Text="&lt; Previous" CausesValidation="false" />
<asp:Button id="btnNewLoginNext" runat="server" Text="Next &gt;" />
</asp:Panel>

<asp:Panel id="pnlNewLoginDetails" runat="server" Visible="false">
<h2>New login</h2>
<p>Login name: <asp:TextBox id="txtNewDatabaseUser" runat="server" />
<asp:RequiredFieldValidator id="RequiredFieldValidator4" runat="server" ControlToValidate="txtNewDatabaseUser" Display="Dynamic" ErrorMessage="Enter the login name." /></p>
<p>Password: <asp:TextBox id="txtNewDatabasePassword" runat="server" TextMode="Password" />
<asp:RequiredFieldValidator id="RequiredFieldValidator5" runat="server" ControlToValidate="txtNewDatabasePassword" Display="Dynamic" ErrorMessage="Enter the password." /></p>
<p>Confirm password: <asp:TextBox id="txtConfirmNewDatabasePassword" runat="server" TextMode="Password" />
<asp:RequiredFieldValidator id="RequiredFieldValidator9" runat="server" ControlToValidate="txtConfirmNewDatabasePassword" Display="Dynamic" ErrorMessage="Confirm the password." />
<asp:CompareValidator id="CompareValidator1" runat="server" ControlToValidate="txtConfirmNewDatabasePassword" ControlToCompare="txtNewDatabasePassword" Display="Dynamic" ErrorMessage="The passwords do not match." /></p>
<asp:Button id="btnNewLoginDetailsPrevious" runat="server" Text="&lt; Previous" CausesValidation="false" />
<asp:Button id="btnNewLoginDetailsNext" runat="server" Text="Next &gt;" />
</asp:Panel>

<asp:Panel id="pnlDestination" runat="server" Visible="false">
<h2>Install into</h2>
<p>Database: <asp:TextBox id="txtInstallDatabase" runat="server" />
<asp:RequiredFieldValidator id="RequiredFieldValidator6" runat="server" ControlToValidate="txtInstallDatabase" Display="Dynamic" ErrorMessage="Enter the database." /></p>
<p>Login: <asp:TextBox id="txtInstallUsername" runat="server" />
<asp:RequiredFieldValidator id="RequiredFieldValidator7" runat="server" ControlToValidate="txtInstallUsername" Display="Dynamic" ErrorMessage="Enter the login." /></p>
<p>Password: <asp:TextBox id="txtInstallPassword" runat="server" TextMode="Password" />
<asp:RequiredFieldValidator id="RequiredFieldValidator8" runat="server" ControlToValidate="txtInstallPassword" Display="Dynamic" ErrorMessage="Enter the password." /></p>
<asp:Button id="btnDestinationPrevious" runat="server" Text="&lt; Previous" CausesValidation="false" />
<asp:Button id="btnDestinationNext" runat="server" Text="Next &gt;" />
</asp:Panel>

<asp:Panel id="pnlSummary" runat="server" Visible="false">
<h2>Summary</h2>
<p><asp:Label id="lblSummaryDb" runat="server" EnableViewState="false" Text="A new database will be created: " />
<asp:Label id="lblSummaryLogin" runat="server" EnableViewState="false" Text="A new login will be created: " />
<asp:Label id="lblSummaryInstall" runat="server" EnableViewState="false" Text="The forum will be installed into the database: " /></p>
<asp:Button id="btnSummaryPrevious" runat="server" Text="&lt; Previous" CausesValidation="false" />
<asp:Button id="btnInstall" runat="server" Text="Install" CausesValidation="false" />
</asp:Panel>

<asp:Panel id="pnlResults" runat="server" Visible="false">
<h2>Results</h2>
<p><asp:TextBox id="txtResults" runat="server" TextMode="MultiLine" ReadOnly="true" Rows="20" Columns="90" /></p>
<asp:Button id="btnResultsPrevious" runat="server" Text="&lt; Previous" CausesValidation="false" />
<asp:Button id="btnResultsNext" runat="server" Text="Next &gt;" CausesValidation="false" />
</asp:Panel>

<asp:Panel id="pnlFinished" runat="server" Visible="false">
<h2>Finished</h2>
<p>Put this connection string in web.config as the ConnectionString setting:</p>
<p><asp:TextBox id="txtConnectionString" runat="server" TextMode="MultiLine" ReadOnly="true" Rows="3" Columns="90" /></p>
<asp:Button id="btnFinishedPrevious" runat="server" Text="&lt; Previous" CausesValidation="false" />
<asp:Button id="btnFinish" runat="server" Text="Finish" CausesValidation="false" />
</asp:Panel>
</form>
</body>
</html>
