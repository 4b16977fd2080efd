// Stand-in for Spine runtime (Esoteric Software): AnimationState and its tracks on the clock, Skeleton, Slot, Bone, Skin, attachments
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Spine
{
	public delegate void StartEndDelegate(AnimationState state, int trackIndex);
	public delegate void CompleteDelegate(AnimationState state, int trackIndex, int loopCount);

	public class Animation
	{
		public string name;
		public Animation(string name) { this.name = name; }
		public string Name { get { return name; } }
	}

	public class TrackEntry
	{
		public Animation animation;
		public bool loop;
		public float time, endTime;
		internal float delay;
		internal TrackEntry next;
		public Animation Animation { get { return animation; } }
		public bool Loop { get { return loop; } set { loop = value; } }
	}

	/// <summary>Tracks of animations. With no skeleton data here, every animation lasts AnimationSeconds.</summary>
	public class AnimationState
	{
		public static float AnimationSeconds = 1f;
		readonly List<TrackEntry> _tracks = new List<TrackEntry>();
		public event StartEndDelegate End;
		public event CompleteDelegate Complete;

		public TrackEntry GetCurrent(int trackIndex)
		{
			return trackIndex >= 0 && trackIndex < _tracks.Count ? _tracks[trackIndex] : null;
		}

		public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
		{
			TrackEntry entry = NewEntry(animationName, loop);
			SetCurrent(trackIndex, entry);
			return entry;
		}

		/// <summary>Queues after the last entry; a delay of 0 or less counts from that entry's end.</summary>
		public TrackEntry AddAnimation(int trackIndex, string animationName, bool loop, float delay)
		{
			TrackEntry entry = NewEntry(animationName, loop);
			TrackEntry last = GetCurrent(trackIndex);
			if (last == null)
			{
				SetCurrent(trackIndex, entry);
				return entry;
			}
			while (last.next != null)
				last = last.next;
			last.next = entry;
			entry.delay = delay <= 0 ? delay + last.endTime : delay;
			return entry;
		}

		public void ClearTrack(int trackIndex)
		{
			TrackEntry current = GetCurrent(trackIndex);
			if (current == null)
				return;
			current.next = null;
			if (End != null)
				End(this, trackIndex);
			_tracks[trackIndex] = null;
		}

		/// <summary>Complete at each end of the animation (each cycle when looping); then the queued entry
		/// takes over once its delay is reached, or a finished one-shot with nothing queued is cleared.</summary>
		public void Update(float delta)
		{
			for (int i = 0; i < _tracks.Count; i++)
			{
				TrackEntry entry = _tracks[i];
				if (entry == null)
					continue;
				float lastTime = entry.time;
				entry.time += delta;
				if (entry.endTime > 0 && Complete != null
					&& (entry.loop ? Math.Floor(lastTime / entry.endTime) < Math.Floor(entry.time / entry.endTime)
						: lastTime < entry.endTime && entry.time >= entry.endTime))
					Complete(this, i, (int)(entry.time / entry.endTime));
				if (_tracks[i] != entry)
					continue;
				if (entry.next != null)
				{
					if (entry.time >= entry.next.delay)
						SetCurrent(i, entry.next);
				}
				else if (!entry.loop && entry.time >= entry.endTime)
					ClearTrack(i);
			}
		}

		TrackEntry NewEntry(string animationName, bool loop)
		{
			return new TrackEntry { animation = new Animation(animationName), loop = loop, endTime = AnimationSeconds };
		}

		/// <summary>End fires for the replaced entry while GetCurrent still returns it.</summary>
		void SetCurrent(int trackIndex, TrackEntry entry)
		{
			while (_tracks.Count <= trackIndex)
				_tracks.Add(null);
			TrackEntry current = _tracks[trackIndex];
			if (current != null)
			{
				current.next = null;
				if (End != null)
					End(this, trackIndex);
			}
			_tracks[trackIndex] = entry;
		}
	}

	/// <summary>The skeleton's slots, skin and tint. There is no skeleton data here: a slot the code names
	/// is made on first ask, and any skin or attachment name is taken.</summary>
	public class Skeleton
	{
		readonly Dictionary<string, Slot> _slots = new Dictionary<string, Slot>();
		public float R { get; set; } = 1f;
		public float G { get; set; } = 1f;
		public float B { get; set; } = 1f;
		public float A { get; set; } = 1f;
		public Skin Skin { get; private set; }

		public Slot FindSlot(string slotName)
		{
			if (slotName == null)
				throw new ArgumentNullException("slotName");
			Slot slot;
			if (!_slots.TryGetValue(slotName, out slot))
				_slots[slotName] = slot = new Slot(slotName);
			return slot;
		}

		public void SetSkin(string skinName)
		{
			Skin = new Skin(skinName);
		}

		public void SetAttachment(string slotName, string attachmentName)
		{
			FindSlot(slotName).Attachment = attachmentName == null ? null : new Attachment(attachmentName);
		}
	}

	public class Slot
	{
		public Attachment attachment;
		public Slot(string name)
		{
			Data = new SlotData(name);
			Bone = new Bone();
		}
		public SlotData Data { get; private set; }
		public Bone Bone { get; private set; }
		public Attachment Attachment { get { return attachment; } set { attachment = value; } }
	}

	/// <summary>Setup pose of a slot: white.</summary>
	public class SlotData
	{
		public SlotData(string name) { Name = name; }
		public string Name { get; private set; }
		public float R { get; set; } = 1f;
		public float G { get; set; } = 1f;
		public float B { get; set; } = 1f;
		public float A { get; set; } = 1f;
	}

	/// <summary>No bone data: every bone stays at the skeleton's origin.</summary>
	public class Bone
	{
		public float WorldX { get; private set; }
	}

	public class Skin
	{
		public Skin(string name) { Name = name; }
		public string Name { get; private set; }
	}

	public class Attachment
	{
		public Attachment(string name) { Name = name; }
		public string Name { get; private set; }
		public override string ToString() { return Name; }
	}

	/// <summary>Puts a GameObject in a slot.</summary>
	public class GameObjectAttachment : Attachment
	{
		public GameObjectAttachment(GameObject gameObject, string name) : base(name) { GameObject = gameObject; }
		public GameObject GameObject { get; private set; }
	}
}
