/*
 * Facebook permissions; the name of each value is the permission string.
 */
public enum FBPermissionsType {user_friends};
