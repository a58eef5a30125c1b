/*
 * Paddle sizes. PlayerController.IncSize and DecSize step them in this order.
 */
public enum PaddleSizeType {Small = 0, Normal = 1, Big = 2};
