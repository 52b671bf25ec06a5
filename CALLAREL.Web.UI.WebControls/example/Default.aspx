<%@ Page Language="C#" %>
<%@ Register Assembly="CALLAREL.Web.UI.WebControls" Namespace="CALLAREL.Web.UI.WebControls" TagPrefix="callarel" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>Element overlay</title>
    <style>
        .cover { width: 320px; height: 160px; margin: 40px; background: #dde; }
        .overlay-background { background: #000; opacity: 0.3; }
        .details { background: #ffc; }
    </style>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:Panel ID="Cover" runat="server" CssClass="cover">The element that the details cover.</asp:Panel>
        <asp:Panel ID="Details" runat="server" CssClass="details" />
        <asp:HyperLink ID="Trigger" runat="server" NavigateUrl="#" Text="Details" />
        <callarel:ElementOverlayExtender ID="Overlay" runat="server" TargetControlID="Details"
            CoverElementId="Cover" PopulateTriggerControlID="Trigger"
            ServicePath="Details.asmx" ServiceMethod="GetDetails" ContextKey="order 42"
            TriggerShowingText="Show details" TriggerHidingText="Hide details"
            BackgroundCssClass="overlay-background"
            ShownScript="document.title = 'shown';" HiddenScript="document.title = 'hidden';" />
    </form>
</body>
</html>
