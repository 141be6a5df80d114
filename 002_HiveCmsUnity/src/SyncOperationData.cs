/*
 * Carries the objects for one side of a sync pass and the result of processing them.
 */
namespace Hive.GameCenter
{
   public class SyncOperationData<T> where T : GcObject
   {
      private T[] _collection;

      public SyncOperationData()
      {
         ProcessingResult = GameCenterResultCodes.Ok;
      }

      public T[] Collection
      {
         get
         {
            return _collection;
         }
         internal set
         {
            _collection = value;
            // A null or empty array needs no work and counts as Ok; a non-empty one sets None,
            // which keeps NeedToProcess true until a result is assigned.
            ProcessingResult = NullOrEmpty ? GameCenterResultCodes.Ok : GameCenterResultCodes.None;
         }
      }

      public GameCenterResultCodes ProcessingResult { get; set; }

      public bool NullOrEmpty { get { return _collection == null || _collection.Length == 0; } }
      public bool NeedToProcess { get { return ProcessingResult == GameCenterResultCodes.None; } }
      public bool ProcessedSuccessfully { get { return ProcessingResult == GameCenterResultCodes.Ok; } }
      public bool ProcessedSuccessfullyOrEmpty { get { return ProcessingResult == GameCenterResultCodes.Ok || NullOrEmpty; } }
   }
}
