<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="ViewMap.aspx.cs" Inherits="GoogleMapV3WithCircle.ViewMap" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server">
    <title>Map with a circle</title>
    <style>
        #map { width: 640px; height: 400px; }
    </style>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:UpdatePanel ID="upPoints" runat="server">
            <ContentTemplate>
                Point A: latitude <asp:TextBox ID="txtPointA1" runat="server" Text="52.52" onchange="drawMap()" />
                longitude <asp:TextBox ID="txtPointA2" runat="server" Text="13.405" onchange="drawMap()" />
            </ContentTemplate>
        </asp:UpdatePanel>
        <asp:UpdatePanel ID="upRadius" runat="server">
            <ContentTemplate>
                Point B (lat,lng): <asp:TextBox ID="txtPointB1" runat="server" onchange="drawMap()" />
                Radius (m): <asp:TextBox ID="txtRadiusShow" runat="server" ReadOnly="true" />
            </ContentTemplate>
        </asp:UpdatePanel>
        <div id="map"></div>
    </form>
    <script src="<%= System.Configuration.ConfigurationManager.AppSettings["MapsScriptUrl"] %>"></script>
    <script>
        var map, marker, circle;

        // Centres the map on A and marks it; with B given as "lat,lng", draws the circle around A
        // through B and shows its radius in metres.
        function drawMap() {
            var a = new google.maps.LatLng(parseFloat($get('txtPointA1').value), parseFloat($get('txtPointA2').value));
            if (isNaN(a.lat()) || isNaN(a.lng()))
                return;
            if (!map)
                map = new google.maps.Map($get('map'), { zoom: 14, center: a, mapTypeId: google.maps.MapTypeId.ROADMAP });
            map.setCenter(a);
            if (marker)
                marker.setMap(null);
            marker = new google.maps.Marker({ position: a, map: map });

            if (circle)
                circle.setMap(null);
            circle = null;
            $get('txtRadiusShow').value = '';
            var b = $get('txtPointB1').value.split(',');
            if (b.length != 2 || isNaN(parseFloat(b[0])) || isNaN(parseFloat(b[1])))
                return;
            var radius = google.maps.geometry.spherical.computeDistanceBetween(a, new google.maps.LatLng(parseFloat(b[0]), parseFloat(b[1])));
            circle = new google.maps.Circle({ map: map, center: a, radius: radius });
            $get('txtRadiusShow').value = Math.round(radius);
        }

        Sys.Application.add_load(drawMap);
    </script>
</body>
</html>
