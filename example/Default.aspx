<%@ Page Language="C#" %>
<%@ Register Assembly="RenlaLia" Namespace="RenlaLia.Web" TagPrefix="rl" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>RenlaLia example</title>
</head>
<body>
    <form id="form1" runat="server">
        <h2>InlineImage</h2>
        <rl:RenlaLiaControl ID="InlineBarcode" runat="server" RenderMethod="InlineImage"
            Barcode="INLINE-128" Symbology="Code128" />
        <h2>HttpHandler</h2>
        <rl:RenlaLiaControl ID="HandlerBarcode" runat="server" RenderMethod="HttpHandler"
            Barcode="HANDLER-39" Symbology="Code39" Code39Options="True,True,3" ImageFileFormat="Png" />
        <h2>LinkToSelf</h2>
        <rl:RenlaLiaControl ID="SelfBarcode" runat="server" RenderMethod="LinkToSelf"
            Barcode="12345678" Symbology="Interleaved2Of5" />
        <h2>HttpHandler with Margin, Padding, QuietZone and Interleaved2Of5Options</h2>
        <rl:RenlaLiaControl ID="HandlerOptionsBarcode" runat="server" RenderMethod="HttpHandler"
            Barcode="12345" Symbology="Interleaved2Of5" Margin="6" Padding="4" QuietZone="12"
            Interleaved2Of5Options="True,True,Rectangle,4,False,3" />
    </form>
</body>
</html>
