/*
 * Plain data holder pairing a list of map positions with an integer level and a timestamp; it has
 * no behaviour.
 */
using System;
using System.Collections.Generic;
using System.Net.NetworkInformation;
using Xamarin.Forms.Maps;

namespace Places.ViewModels
{
    public class SquareModel
    {
        public List<Position> Positions { get; set; }
        public int Level { get; set; }
        public DateTime Date { get; set; }
    }
}
