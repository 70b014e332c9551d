/*
 * Builds values per key with the supplied factory and holds them only by weak references, so
 * values the garbage collector reclaims are rebuilt on the next lookup.
 */
using System;
using System.Collections.Generic;
namespace GrapeCity.QuaveRen.Viewer.Common.Internal{
internal class WeakValueCache<TKey,TValue> :IDisposable{
private readonly Func<TKey,TValue> _getItem;
private readonly Dictionary<TKey,WeakReference> _cache= new Dictionary<TKey,WeakReference>();
public WeakValueCache(Func<TKey,TValue> getItem){
_getItem=getItem;}
public TValue this[TKey key]{
get{
WeakReference t;
if(_cache.TryGetValue(key,out t)){
if(t.IsAlive){
return (TValue)t.Target;}
}
// A missing or collected entry is rebuilt here and replaces the stale reference.
var v=_getItem.Invoke(key);
_cache[key]=new WeakReference(v);
return v;}
}
public void Dispose(){
foreach(var w in _cache.Values){
if(w.IsAlive){
// Only values still alive that implement IDisposable get disposed.
var d=w.Target as IDisposable;
if(d!=null){
d.Dispose();}
}
}
_cache.Clear();}
}
}
