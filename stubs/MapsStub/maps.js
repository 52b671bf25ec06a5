// Stand-in for the maps provider's JavaScript API v3 (its script cannot be fetched here), with only
// the members that ViewMap.aspx calls. It draws no map: it writes into the map element where the
// map is centred, the markers, and each circle's centre and radius, as text that a person or a
// test can read (elements of class maps-stand-in-center, -marker and -circle).
var google = { maps: { MapTypeId: { ROADMAP: 'roadmap' } } };

google.maps.LatLng = function(lat, lng) {
    this._lat = lat;
    this._lng = lng;
};
google.maps.LatLng.prototype.lat = function() { return this._lat; };
google.maps.LatLng.prototype.lng = function() { return this._lng; };
google.maps.LatLng.prototype.toString = function() { return '(' + this._lat + ', ' + this._lng + ')'; };

// Each overlay is a line of text in the map's element while it is on the map.
function MapsStandInOverlay(kind, text) {
    this._line = document.createElement('div');
    this._line.className = 'maps-stand-in-' + kind;
    this._line.textContent = text;
}
MapsStandInOverlay.prototype.setMap = function(map) {
    if (this._line.parentNode)
        this._line.parentNode.removeChild(this._line);
    if (map)
        map._element.appendChild(this._line);
};

google.maps.Map = function(element, options) {
    this._element = element;
    this._center = new MapsStandInOverlay('center', '');
    this._center.setMap(this);
    this.setCenter(options.center);
};
google.maps.Map.prototype.setCenter = function(center) {
    this._center._line.textContent = 'Map centred on ' + center;
};

google.maps.Marker = function(options) {
    MapsStandInOverlay.call(this, 'marker', 'Marker at ' + options.position);
    this.setMap(options.map);
};
google.maps.Marker.prototype.setMap = MapsStandInOverlay.prototype.setMap;

google.maps.Circle = function(options) {
    MapsStandInOverlay.call(this, 'circle', 'Circle centred on ' + options.center + ', radius ' + options.radius + ' m');
    this._line.setAttribute('data-lat', options.center.lat());
    this._line.setAttribute('data-lng', options.center.lng());
    this._line.setAttribute('data-radius', options.radius);
    this.setMap(options.map);
};
google.maps.Circle.prototype.setMap = MapsStandInOverlay.prototype.setMap;

// The great-circle distance in metres on a sphere of the given radius (the earth's equatorial
// radius by default), by the haversine formula.
google.maps.geometry = { spherical: {
    computeDistanceBetween: function(from, to, radius) {
        var rad = Math.PI / 180;
        var dLat = (to.lat() - from.lat()) * rad, dLng = (to.lng() - from.lng()) * rad;
        var h = Math.pow(Math.sin(dLat / 2), 2) +
            Math.cos(from.lat() * rad) * Math.cos(to.lat() * rad) * Math.pow(Math.sin(dLng / 2), 2);
        return 2 * (radius || 6378137) * Math.asin(Math.sqrt(h));
    }
} };
