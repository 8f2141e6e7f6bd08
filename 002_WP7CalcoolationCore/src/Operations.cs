/*
 * Lists the four cage operations; Board numbers them 1 to 4 in this order.
 */
namespace WP7Calcoolation.Core
{
    public enum Operations
    {
        Plus, Minus, Multiply, Divide
    }
}
