/*
 * MvvmCross value converter that negates a boolean for binding, so true binds as false and false
 * as true.
 */
using System;
using System.Globalization;
using MvvmCross.Platform.Converters;

namespace LorraVik.Droid.Converters
{
    public class BoolReverseConverter : MvxValueConverter<Boolean, Boolean>
    {
        protected override Boolean Convert(Boolean value, Type targetType, object parameter, CultureInfo culture)
        {
            return !value;
        }
    }
}
