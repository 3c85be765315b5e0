/*
 * String keys for item and number errors, held in plain static fields.
 */
using Com.Albetro.Cod.Protocol;

public class ErrorCode
{
    public static string ItemNotEnough = "Item_not_enough";
    public static string ItemNotExist = "Item_not_exist";
    public static string NumberInvalid = "Number_invalid";
}
