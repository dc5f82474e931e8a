/*
 * Extends the Xamarin.Forms map with a show-all-pins flag and a zoom radius, each raising
 * PropertyChanged by name only on a real change, plus a handler that copies the visible region's
 * radius into the zoom level.
 */
using System;
using System.ComponentModel;
using Xamarin.Forms;
using Xamarin.Forms.Maps;

namespace IlRifiutologo
{
    public class ExtendedMap : Map
    {

        public Action OnLoad;

        private bool _showAllPins;

        public bool ShowAllPins
        {
            get
            {
                return _showAllPins;
            }
            set
            {

                // Same-value writes return early, here and in ZoomLevel, so no duplicate
                // notification fires.
                if (_showAllPins == value)
                    return;
                _showAllPins = value;
                OnPropertyChanged("ShowAllPins");
            }
        }

        private Distance _zoomLevel;

        public Distance ZoomLevel
        {
            get
            {
                return _zoomLevel;
            }
            set
            {

                if (_zoomLevel == value)
                    return;
                _zoomLevel = value;
                OnPropertyChanged("ZoomLevel");
            }
        }


        void MapChanged(object sender, PropertyChangedEventArgs e)
        {
            // A sender that is not an ExtendedMap, or has no visible region yet, leaves ZoomLevel
            // untouched.
            ExtendedMap map = sender as ExtendedMap;
            if (map?.VisibleRegion != null)
                ZoomLevel = map.VisibleRegion.Radius;
        }
    }
}
