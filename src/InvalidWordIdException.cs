/*
 * Marks an invalid word id and adds nothing beyond the base Exception.
 */
using System;


public class InvalidWordIdException : Exception {

}
