/*
 * Holds one brand entry read from build-config.json. ToString renders brand, office id and app
 * name, for example "b (12) app".
 */
using System;

namespace FenleFen.Droid.Fragments {
    public class Brand {
        public string brand { get; set; }
        public Int32? officeid { get; set; }
        public string appname { get; set; }

        public override string ToString() {
            return $"{brand} ({officeid}) {appname}";
        }
    }
}
