/*
 * Two values name a sense of rotation, clockwise or counterclockwise.
 */
using System.Windows;
using System.Windows.Controls;
using PsCustomControls.Base;

namespace PsCustomControls
{
    public enum SpinnerDirection { Clockwise, CounterClockwise }
}
