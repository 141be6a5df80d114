/*
 * Base for achievements and leaderboards: a fixed identifier plus an abstract sync flag.
 */
namespace Hive.GameCenter
{
   public abstract class GcObject
   {
      public readonly string Identifier;

      public GcObject(string identifier)
      {
         Identifier = identifier;
      }

      public abstract bool Synchronized{ get; }
   }
}
