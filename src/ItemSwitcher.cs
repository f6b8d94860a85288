/*
 * Swaps two elements of any IList in place; equal indices change nothing.
 */
using System.Collections.Generic;

public static class ItemSwitcher {
    public static void Switch<T>(this IList<T> array, int index1, int index2) {
        var value = array[index1];
        array[index1] = array[index2];
        array[index2] = value;
    }
}
